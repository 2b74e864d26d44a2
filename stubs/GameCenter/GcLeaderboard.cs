// Stand-in for the Game Center plug-in's leaderboard (Hive.GameCenter.GcLeaderboard): an identifier and a score.
namespace Hive.GameCenter
{
    /// <summary>A leaderboard and the player's score on it.</summary>
    public class GcLeaderboard : GameCenterObject
    {
        internal bool _synchronized;

        public long Score { get; set; }

        /// <summary>True once GameCenter.Synchronize has compared it with the cloud scores.</summary>
        public override bool Synchronized
        {
            get { return _synchronized; }
        }

        public GcLeaderboard(string identifier, long score) : base(identifier)
        {
            Score = score;
        }
    }
}
