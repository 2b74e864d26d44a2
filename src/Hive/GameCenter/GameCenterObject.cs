/*
 * Abstract base pairing an immutable identifier with a sync state that subclasses report.
 */
namespace Hive.GameCenter
{
    public abstract class GameCenterObject
    {
        public readonly string Identifier;
        public abstract bool Synchronized { get; }
        public GameCenterObject(string identifier)
        {
            // Stored as given; null is not rejected.
            Identifier = identifier;
        }
    }
}
