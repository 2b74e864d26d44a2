using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Hive;
using UnityEngine;

/// <summary>
/// Game session container.
/// </summary>
public class GameSession : IBinarySerializable
{
    #region Constants 

    /// <summary>
    /// Game version.
    /// </summary>
    public static readonly Version VERSION = new Version(1, 2);

    /// <summary>
    /// Name of file for save.
    /// </summary>
    public const string FILE_NAME = "session.dat";

    #endregion

    #region Variables

    /// <summary>
    /// Turns used count;
    /// </summary>
    private int _turns = 0;

    /// <summary>
    /// Cleaner turns counter.
    /// </summary>
    public int CleanerTurnsCounter = int.MinValue; //Infinity

    /// <summary>
    /// Video cleaner turns counter.
    /// </summary>
    public int VideoCleanerTurnsCounter = int.MinValue;

    /// <summary>
    /// Targets.
    /// </summary>
    public List<Target> Targets;

    /// <summary>
    /// Next colors.
    /// </summary>
    public List<Block.ColorType> Colors;

    /// <summary>
    /// Is video shown at session.
    /// </summary>
    public bool VideoContinueUsed = false;

    /// <summary>
    /// This game sesison used rotation button.
    /// </summary>
    public bool RotationEnabled = true;

    /// <summary>
    /// This game session didn't use skip button.
    /// </summary>
    public bool SkippingEnabled = true;

    /// <summary>
    /// Scene serializable.
    /// </summary>
    public IBinarySerializable Scene;

    /// <summary>
    /// Instance of current sesion.
    /// </summary>
    public static GameSession Instance;
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="GameSession"/> class.
    /// </summary>
    public GameSession()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GameSession"/> class from the specified reader.
    /// </summary>
    /// <param name="reader">Reader.</param>
    public GameSession(BinaryReader reader)
    {
        // A session read this way has no Scene set, so any saved scene block is skipped.
        this.Deserialize(reader);
    }
    #endregion

    #region Properties

    /// <summary>
    /// Get or set new <see cref="Turns"/>.
    /// </summary>
    public int Turns {
        get {
            // CleanerTurnsCounter and VideoCleanerTurnsCounter start at int.MinValue, which the
            // inline note marks as infinity.
            return this._turns;
        }

        set {
            this._turns = value;
            
            // Also raised during Deserialize, because it assigns through this setter.
            if (this.OnTurnsChanged != null) {
                this.OnTurnsChanged(this._turns);
            }
        }
    }

    /// <summary>
    /// Event on <see cref="Turns"/> changed.
    /// </summary>
    /// <remarks>
    /// This handler is not invoked when <see cref="Save"/> is called.
    /// </remarks>
    public event IntHandler OnTurnsChanged;

    /// <summary>
    /// Gets all targets.
    /// </summary>
    public int AllTargets
    {
        get
        {
            int targets = 0;
            for (int i = 0; i < this.Targets.Count; i++)
            {
                // Sums the Value of every target; throws if Targets is still null, as on a session
                // built with no arguments.
                targets += this.Targets[i].Value;
            }

            return targets;
        }
    }
    #endregion
    #region Methods

    /// <summary>
    /// Save this session to persistent.
    /// </summary>
    public void Save()
    {
        // Serialize throws if Targets or Colors is null, so both must be set before saving.
        Storage.SaveBinary(FILE_NAME, this);
    }

    /// <summary>
    /// Load session if exists.
    /// </summary>
    /// <returns><c>true</c> if has loaded.</returns>
    public static bool Load(IBinarySerializable scene = null)
    {
        // Prepare scene
        Instance = new GameSession();
        // The scene must be attached before loading so Deserialize can restore its block.
        Instance.Scene = scene;

        // Check scene exist
        if (Storage.FileExists(GameSession.FILE_NAME))
        {
            // Load from save; false when neither the file nor its backup could be read
            return Instance.LoadFromSave();
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Loads the session from the save file.
    /// </summary>
    private bool LoadFromSave()
    {
        // If loading fails, the caller starts the round afresh.
        if (!Storage.LoadBinary(GameSession.FILE_NAME, Instance))
        {
            // Load from backup failed too, 
            // retry game is impossible, 
            // switch to the main menu
            Debug.LogError("Backup corrupted too, so we just loading the main menu. Sorry for that :(");
            return false;
        }

        return true;
    }


    /// <summary>
    /// Serialize with the specified writer.
    /// </summary>
    /// <param name="writer">Writer.</param>
    public void Serialize(BinaryWriter writer)
    {
        // Save VERSION
        writer.Write(VERSION.ToString());

        // Save turns
        writer.Write(this._turns);

        // Save targets
        writer.Write(this.Targets.Count);
        // Field order here must match Deserialize exactly; the format has no field tags.
        for (int i = 0; i < this.Targets.Count; i++)
        {
            this.Targets[i].Serialize(writer);
        }

        // Save colors
        writer.Write(Colors.Count);
        // Colors are stored as their int enum values, so reordering Block.ColorType would change
        // saved meaning.
        for (int i = 0; i < Colors.Count; i++)
                writer.Write((int)Colors[i]);

        writer.Write(VideoContinueUsed);

        // The version string written first lets readers handle older saves; a new field needs a
        // bumped VERSION and a guarded read.
        writer.Write(this.CleanerTurnsCounter);
        writer.Write(this.VideoCleanerTurnsCounter);

        // V1.2
        writer.Write(this.RotationEnabled);
        // Added in 1.2; older files lack these two booleans and keep the defaults of true.
        writer.Write(this.SkippingEnabled);

        // Save scene (maybe not)
        bool sceneHolded = this.Scene != null;
        // A flag is always written so a reader can tell whether scene data follows.
        writer.Write(sceneHolded);
        if (sceneHolded)
        {
            this.Scene.Serialize(writer);
        }
    }

    /// <summary>
    /// Deserialize with the specified reader.
    /// </summary>
    /// <param name="reader">Reader.</param>
    public void Deserialize(BinaryReader reader)
    {
        // Load VERSION
        Version version = reader.ReadString().ToVersion();

        // Load turns
        this.Turns = reader.ReadInt32();

        // Locals
        int count;

        // Load level from save if needed
        if (version < new Version(1, 1))
        {
            // Before 1.1 the player level was saved in the session and is moved into Player here.
            Player.Instance.Level = reader.ReadInt32();
        }

        // Load targets list
        count = reader.ReadInt32();
        this.Targets = new List<Target>(count);
        for (int i = 0; i < count; i++)
        {
            this.Targets.Add(new Target(reader));
        }

        // Load colors list
        count = reader.ReadInt32();
        Colors = new List<Block.ColorType>(count);
        for (int i = 0; i < count; i++)
        {
            Colors.Add((Block.ColorType)reader.ReadInt32());
        }

        // Video shown
        VideoContinueUsed = reader.ReadBoolean();

        // Cleaner
        this.CleanerTurnsCounter = reader.ReadInt32();
        // Written as raw ints, so int.MinValue round-trips unchanged.
        this.VideoCleanerTurnsCounter = reader.ReadInt32();

        // V1.2
        if (version >= new Version(1, 2))
        {
            // Guarded by version, because files older than 1.2 end the fixed fields here.
            this.RotationEnabled = reader.ReadBoolean();
            this.SkippingEnabled = reader.ReadBoolean();
        }

        // Holded scene (maybe not)
        bool sceneHolded = reader.ReadBoolean();
        // With no Scene attached, any scene bytes are left unread; they come last, so nothing
        // after them is lost.
        if (sceneHolded && this.Scene != null)
        {
            this.Scene.Deserialize(reader);
        }
    }

    /// <summary>
    /// This game session is not supported XML serialization.
    /// </summary>
    /// <param name="writer">Writer.</param>
    public void Serialize(XmlWriter writer)
    {
        // Only binary storage is supported; the XML members exist for the interface.
        throw new NotImplementedException("XML serialization doesn't supported in GameSession!");
    }

    /// <summary>
    /// This game session is not supported XML serialization.
    /// </summary>
    /// <param name="reader">Reader.</param>
    public void Deserialize(XmlReader reader)
    {
        throw new NotImplementedException("XML serialization doesn't supported in GameSession!");
    }
    #endregion
}
