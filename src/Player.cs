/*
 * Keeps the player's settings and progress in one DataTree that Load fills from, and Save writes
 * to, "player.dat" through Storage. Properties read keys with defaults, several of them caching
 * the value in a field. Setters write the key and mark the data dirty, and some push the change to
 * live scene objects. Save does nothing until Load has run, and it writes only when something
 * changed or force is set.
 */
using UnityEngine;
using Hive;

#region Requains

using System;

#endregion

/// <summary>
/// Информация об игроке
/// </summary>
public class Player
{
    #region Static

    public const string FILE_NAME = "player.dat";

    private static Player _instance = null;

    #endregion

    #region Links

    private DataTree _data = new DataTree();

    #endregion

    #region Fields

    private bool _isLoaded = false;

    /// <summary>
    /// Set by the property setters and by SafeUtcNow when it advances; cleared by Save and Load.
    /// </summary>
    protected bool _dirty = false;

    /// <summary>
    /// DateTime.MinValue means not read yet; the null values below and int.MinValue in _level mark
    /// the same.
    /// </summary>
    private DateTime _safeUtcNow = DateTime.MinValue;

    private bool? _musicEnabled = null;

    private bool? _sfxEnabled = null;

    private int _level = int.MinValue;

    private bool? _blindMode = null;

    private bool? _nightMode = null;

    private bool? _mainTutorial = null;

    private bool? _cleanerTutorial = null;

    #endregion

    #region Constructor

    public Player()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Created on first access when none is set; the setter can replace or clear it, and the next
    /// read then creates a fresh one.
    /// </summary>
    public static Player Instance
    {
        get
        {
            if (_instance == null)
                _instance = new Player();

            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    public DataTreeNode Data
    {
        get { return _data; }
    }


    #endregion

    #region Public methods

    public void Save(bool force = false)
    {
        // Before Load, saving is refused, so an unloaded tree is never written to the file.
        if (_isLoaded == false
            || (_dirty == false && force == false))
            return;

        Storage.SaveBinary(FILE_NAME, _data);

        _dirty = false;
    }

    public void Load()
    {
        Storage.LoadBinary(FILE_NAME, _data);

        _isLoaded = true;

        _dirty = false;
    }

    #endregion

    #region Properties

    public DateTime SafeUtcNow
    {
        get
        {
            // On first read, the last stored time is used, or the current time if none was saved.
            if (_safeUtcNow == DateTime.MinValue)
                _safeUtcNow = new DateTime(_data.GetInt64("Player.LastDateTime", DateTime.UtcNow.Ticks), DateTimeKind.Utc);

            var now = DateTime.UtcNow;
            // The value never moves backwards: if the clock reads earlier than the stored time,
            // the stored time is returned unchanged. Example: stored 12:00, clock set back to
            // 11:00, and the result stays 12:00 until the clock passes it.
            if (now >= _safeUtcNow)
            {
                _safeUtcNow = now;
                // Storing the ticks keeps the guard across restarts, since the getter starts from
                // this saved value.
                _data.SetInt64("Player.LastDateTime", _safeUtcNow.Ticks, true);
                _dirty = true;
            }

            return _safeUtcNow;
        }
    }

    public bool MusicEnabled
    {
        get
        {
            if (_musicEnabled == null)
                _musicEnabled = _data.GetBoolean("Player.MusicEnabled", true);

            return _musicEnabled.Value;
        }
        set
        {
            // Comparing through the getter loads the cache first, and it skips the write, the
            // dirty flag and the sound change when the value is unchanged.
            if (MusicEnabled == value) return;

            _dirty = true;

            _musicEnabled = value;
            _data.SetBoolean("Player.MusicEnabled", value, true);

            SoundManager.Instance.MuteMusic = !value;
        }
    }

    public bool SfxEnabled
    {
        get
        {
            if (_sfxEnabled == null)
                _sfxEnabled = _data.GetBoolean("Player.SxfEnabled", true);

            return _sfxEnabled.Value;
        }
        set
        {
            if (SfxEnabled == value) return;

            _dirty = true;

            _sfxEnabled = value;
            _data.SetBoolean("Player.SxfEnabled", value, true);

            SoundManager.Instance.MuteSfx = !value;
        }
    }

    public bool IsNoAdsPurchased
    {
        get
        {
            // Not cached: each read goes to the tree.
            return _data.GetBoolean("Player.NoAds", false);
        }
        set
        {
            _data.SetBoolean("Player.NoAds", value, true);
            _dirty = true;
        }
    }

    public int Level
    {
        get
        {
            // int.MinValue marks the cache as empty; a missing key gives level 1.
            if (_level == int.MinValue)
                _level = _data.GetInt32("Player.Level", 1);

            return _level;
        }
        set
        {
            // Unlike the toggles, there is no equality check, so OnLevelChanged fires on every
            // assignment, even with the same level.
            _data.SetInt32("Player.Level", value, true);
            _level = value;
            _dirty = true;

            if (OnLevelChanged != null)
                OnLevelChanged(_level);
        }
    }

    public event IntHandler OnLevelChanged;

    public bool FBFirstLogin
    {
        get
        {
            // Defaults to true while the key is absent.
            return _data.GetBoolean("Stats.FBFirstLogin", true);
        }
        set
        {
            _data.SetBoolean("Stats.FBFirstLogin", value, true);
            _dirty = true;
        }
    }

    public long InGameTicks
    {
        get
        {
            return _data.GetInt64("Player.InGameTicks", 0);
        }
        set
        {
            _data.SetInt64("Player.InGameTicks", value, true);
            _dirty = true;
        }
    }

    public bool BlindMode
    {
        get
        {
            if (_blindMode == null)
                _blindMode = _data.GetBoolean("Player.BlindMode", false);

            return _blindMode.Value;
        }
        set
        {
            if (BlindMode == value) return;

            _blindMode = value;
            _dirty = true;
            _data.SetBoolean("Player.BlindMode", value, true);

            // Every Block in the scene is switched to the new mode.
            var blocks = UnityEngine.Object.FindObjectsOfType<Block>();
            if (blocks != null)
            {
                for(int c = 0; c < blocks.Length; ++c)
                    blocks[c].BlindMode = value;
            }
        }
    }

    public bool NightMode
    {
        get
        {
            if (_nightMode == null)
                _nightMode = _data.GetBoolean("Player.NightMode", false);

            return _nightMode.Value;
        }
        set
        {
            if (NightMode == value) return;

            _nightMode = value;
            _dirty = true;
            _data.SetBoolean("Player.NightMode", value, true);

            var board = UnityEngine.Object.FindObjectOfType<Board>();
            // The board is recoloured only when board[0, 0] returns a non-null value.
            if (board != null && board[0, 0] != null)
                board.SetColorMode(value);

            var counters = UnityEngine.Object.FindObjectsOfType<ValueCounter>();
            if (counters != null)
            {
                for (int c = 0; c < counters.Length; ++c)
                {
                    // Counters with a value of zero keep their colour; the others become white at
                    // night or Palette.CountersText by day.
                    if (counters[c].Value > 0)
                        counters[c].Counter.Color = value ? Color.white : Palette.CountersText;
                }
            }

            var medals = UnityEngine.Object.FindObjectsOfType<MedalView>();
            if (medals != null)
            {
                for (int c = 0; c < medals.Length; ++c)
                    medals[c].SetNightMode(value);
            }

            // The camera background becomes Palette.Night or white to match.
            Game.Instance.WorldCamera.backgroundColor = Instance.NightMode ? Palette.Night : Color.white;

            var blocks = UnityEngine.Object.FindObjectsOfType<Block>();
            if (blocks != null)
            {
                for(int c = 0; c < blocks.Length; ++c)
                {
                    if (blocks[c].Color == Block.ColorType.Cleaner)
                        blocks[c].Color = Block.ColorType.Cleaner;
                        }
            }
            }
    }

    public bool MainTutorial
    {
        get
        {
            if (_mainTutorial == null)
                _mainTutorial = _data.GetBoolean("Player.Tutorial.Main", true);

            return _mainTutorial.Value;
        }
        set
        {
            // Tutorial flags default to true when the key is absent and, like the sound toggles,
            // are written only on change.
            if (MainTutorial == value) return;

            _mainTutorial = value;
            _dirty = true;
            _data.SetBoolean("Player.Tutorial.Main", value, true);
        }
    }

    public bool CleanerTutorial
    {
        get
        {
            if (_cleanerTutorial == null)
                _cleanerTutorial = _data.GetBoolean("Player.Tutorial.Cleaner", true);

            return _cleanerTutorial.Value;
        }
        set
        {
            if (CleanerTutorial == value) return;

            _cleanerTutorial = value;
            _dirty = true;
            _data.SetBoolean("Player.Tutorial.Cleaner", value, true);
        }
    }

    #endregion
}
