/*
 * Saves a DataTree through BinaryWriter and reads it back through BinaryReader into a new tree,
 * checking typed values addressed by dotted or slashed paths. The tests also pin down the defaults
 * on missing paths, when a set adds or replaces a value, type mismatches throwing
 * InvalidCastException, and what a load drops.
 */
using System;
using System.IO;
using System.IO.Compression;
using Hive;
using Xunit;

public class DataTreeTests
{
    /// <summary>
    /// The stream is rewound after writing, or the reader would start at its end and find nothing.
    /// </summary>
    private static DataTree RoundTrip(DataTree tree)
    {
        var stream = new MemoryStream();
        tree.Serialize(new BinaryWriter(stream));
        stream.Position = 0;

        var loaded = new DataTree();
        loaded.Deserialize(new BinaryReader(stream));
        return loaded;
    }

    [Fact]
    public void TypedValuesByPathSurviveSaveAndLoad()
    {
        var tree = new DataTree();
        tree.SetBoolean("Player.MusicEnabled", false);
        tree.SetInt32("Player.Level", 7);
        // Written with a slash and read back below with dots, and the other way round for the
        // volume, so both separators name the same path.
        tree.SetInt64("Player/LastDateTime", 1234567890123L);
        tree.SetFloat("audio.music.volume", 0.25f);
        tree.SetString("name", "Ann");
        tree.SetChar("a.c", 'x');
        tree.SetByte("a.b", 9);
        tree.SetUInt32("a.u", 4000000000u);
        tree.SetUInt64("a.ul", ulong.MaxValue);

        DataTree loaded = RoundTrip(tree);

        Assert.False(loaded.GetBoolean("Player.MusicEnabled", true));
        Assert.Equal(7, loaded.GetInt32("Player.Level", 1));
        Assert.Equal(1234567890123L, loaded.GetInt64("Player.LastDateTime", 0));
        Assert.Equal(0.25f, loaded.GetFloat("audio/music/volume", 1));
        Assert.Equal("Ann", loaded.GetString("name", null));
        Assert.Equal('x', loaded.GetChar("a.c", ' '));
        Assert.Equal(9, loaded.GetByte("a.b", 0));
        Assert.Equal(4000000000u, loaded.GetUInt32("a.u", 0));
        Assert.Equal(ulong.MaxValue, loaded.GetUInt64("a.ul", 0));
        // Setting a deep path creates the nodes along it, so the middle of the path is a node of
        // its own.
        Assert.NotNull(loaded.GetNode("audio.music"));

        // read from a stream that can't seek, such as a compressed one
        var packed = new MemoryStream();
        // leaveOpen keeps the memory stream usable, and disposing the GZipStream flushes the
        // compressed bytes before the rewind.
        using (var zip = new GZipStream(packed, CompressionMode.Compress, true))
            tree.Serialize(new BinaryWriter(zip));
        packed.Position = 0;
        var unpacked = new DataTree();
        // GZipStream can't seek or report a length, so Deserialize must read strictly forward.
        unpacked.Deserialize(new BinaryReader(new GZipStream(packed, CompressionMode.Decompress)));
        Assert.Equal(7, unpacked.GetInt32("Player.Level", 1));
        Assert.Equal(ulong.MaxValue, unpacked.GetUInt64("a.ul", 0));
    }

    [Fact]
    public void MissingPathsGiveTheDefault()
    {
        var tree = new DataTree();
        tree.SetInt32("Player.Level", 3);

        Assert.Equal(1, tree.GetInt32("Player.Missing", 1));
        Assert.Equal(1, tree.GetInt32("Other.Level", 1));
        // a value in the middle of a path is not a node: reads fall back
        Assert.Equal(5, tree.GetInt32("Player.Level.Deeper", 5));
        Assert.Null(tree.GetNode("Other"));
    }

    [Fact]
    public void OverwriteRules()
    {
        var tree = new DataTree();
        tree.SetInt32("Player.Level", 3);

        // without create a missing key is not added and another type throws
        Assert.False(tree.SetInt32("Player.New", 1, false));
        Assert.Equal(-1, tree.GetInt32("Player.New", -1));
        Assert.Throws<InvalidCastException>(() => tree.SetString("Player.Level", "x", false));
        Assert.True(tree.SetInt32("Player.Level", 4, false));
        Assert.Equal(4, tree.GetInt32("Player.Level", 0));

        // with create the type is replaced, and a value on the path becomes a node
        Assert.True(tree.SetString("Player.Level", "x"));
        Assert.Equal("x", tree.GetString("Player.Level", null));
        // Without create, an existing value where a node is needed throws, like a type change.
        Assert.Throws<InvalidCastException>(() => tree.SetBoolean("Player.Level.On", true, false));
        // With create, the string at Player.Level is replaced by a node holding On.
        Assert.True(tree.SetBoolean("Player.Level.On", true));
        Assert.True(tree.GetBoolean("Player.Level.On", false));
    }

    [Fact]
    public void ReadingAnotherTypeThrows()
    {
        var tree = new DataTree();
        tree.SetInt32("Player.Level", 3);

        // An Int32 is not widened to Int64 on read: the stored type must match the getter.
        Assert.Throws<InvalidCastException>(() => tree.GetInt64("Player.Level", 0));
    }

    [Fact]
    public void NullValuesAndUnknownVersionsAreDropped()
    {
        var tree = new DataTree();
        tree.SetString("a", null);
        tree.SetInt32("b", 2);
        // A null string is not written out, so the loaded tree has no a and the default comes
        // back.
        Assert.Equal("none", RoundTrip(tree).GetString("a", "none"));

        var stream = new MemoryStream();
        var writer = new BinaryWriter(stream);
        // The stream holds only one Int32 zero.
        writer.Write(0);
        stream.Position = 0;
        var old = new DataTree();
        old.SetInt32("b", 5);
        old.Deserialize(new BinaryReader(stream));
        // Loading that stream leaves the tree's existing value 5 in place.
        Assert.Equal(5, old.GetInt32("b", 0));
    }
}
