using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Files in the persistent data folder. Each save keeps the previous file as a backup, which
/// a load falls back to when the file itself is broken.
/// </summary>
public static class Storage
{
    private const string BACKUP = ".bak";

    private static string GetPath(string name)
    {
        return Path.Combine(Application.persistentDataPath, name);
    }

    public static bool FileExists(string name)
    {
        return File.Exists(GetPath(name));
    }

    /// <summary>
    /// Deletes the file and its backup.
    /// </summary>
    public static void Delete(string name)
    {
        File.Delete(GetPath(name));
        File.Delete(GetPath(name) + BACKUP);
    }

    public static void SaveBinary(string name, IBinarySerializable data)
    {
        // Serialized into memory first, so a failing Serialize leaves the saved file intact.
        var stream = new MemoryStream();
        using (var writer = new BinaryWriter(stream))
        {
            data.Serialize(writer);
        }

        string path = GetPath(name);
        if (File.Exists(path))
            File.Copy(path, path + BACKUP, true);

        File.WriteAllBytes(path, stream.ToArray());
    }

    /// <summary>
    /// Loads the file, or its backup when the file is broken. False, and logged, when neither
    /// can be read.
    /// </summary>
    public static bool LoadBinary(string name, IBinarySerializable data)
    {
        string path = GetPath(name);
        if (!File.Exists(path))
        {
            Debug.Log("Storage: no " + name);
            return false;
        }

        if (Load(path, data))
            return true;

        Debug.LogWarning("Storage: " + name + " is broken, loading its backup");

        return File.Exists(path + BACKUP) && Load(path + BACKUP, data);
    }

    private static bool Load(string path, IBinarySerializable data)
    {
        try
        {
            using (var reader = new BinaryReader(File.OpenRead(path)))
            {
                data.Deserialize(reader);
            }

            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("Storage: can't read " + path + ": " + e.Message);
            return false;
        }
    }
}
