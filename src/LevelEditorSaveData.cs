/*
 * Holds one editor level, made up of its tricksets, extra level data, identity, creation time,
 * likes and submitted state, and writes it to or reads it from a binary file in the persistent
 * data folder. Save fixes the file name on its first call and keeps it afterwards, and GetSavePath
 * returns that same path. Load expects a file name that already includes its extension. Save and
 * Load both deserialize through a custom serialization binder.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;

using DictionaryString = System.Collections.Generic.Dictionary<string, string>;
using DictionaryStringList = System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>;
using TricksetsList = System.Collections.Generic.List<System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>>;

using System.Collections.Generic;
using CYVATRA.Multiplayer;
#pragma warning disable SYSLIB0011 // BinaryFormatter: the level files are written as the game wrote them

namespace CYVATRA.LevelEditor {
[System.Serializable]
public class SaveData
{
    /// <summary>
    /// Ends in a separator so that file names can be appended directly.
    /// </summary>
    private static string path = Application.persistentDataPath + "/";

    /// <summary>
    /// Each trickset is a list of tricks, and each trick is a string-to-string dictionary.
    /// </summary>
    private TricksetsList tricksets = new TricksetsList();

    public TricksetsList Tricksets
    {
        get { return this.tricksets; }
        set { this.tricksets = value; }
    }

    private Dictionary<string, object> data = new Dictionary<string, object>();

    public Dictionary<string, object> Data
    {
        get { return this.data; }
        set { this.data = value; }
    }

    private string fileName = string.Empty;

    public string FileName
    {
        get { return this.fileName; }
        set { this.fileName = value; }
    }

    private string id = string.Empty;

    public string Id
    {
        get { return this.id; }
        set { this.id = value; }
    }

    private string alternativeId = string.Empty;

    /// <summary>The cloud copy's object id, stored once the level is submitted.</summary>
    public string AlternativeId
    {
        get { return this.alternativeId; }
        set { this.alternativeId = value; }
    }

    /// <summary>
    /// Stays -1 until a creation time is assigned; the level lists sort by this value, newest
    /// first.
    /// </summary>
    private long created = -1;

    public long Created
    {
        get { return this.created; }
        set { this.created = value; }
    }

    private int mostUsedTrickId = -1;

    public int MostUsedTrickId
    {
        get { return this.mostUsedTrickId; }
        set { this.mostUsedTrickId = value; }
    }

    private int likes;

    public int Likes
    {
        get { return likes; }
        // Negative values are clamped, so setting -3 stores 0.
        set { likes = value < 0 ? 0 : value; }
    }

    private bool submitted;

    public bool Submitted
    {
        get { return this.submitted; }
        set { this.submitted = value; }
    }

    private string creator = string.Empty;

    public string Creator
    {
        get { return creator; }
        set { creator = value; }
    }

    private string version = string.Empty;

    public string Version
    {
        get { return version; }
        set { version = value; }
    }

    public void AddTrickset(DictionaryStringList trickset = null)
    {
        if (trickset != null)
        {
            tricksets.Add(trickset);
        }
        else
        {
            tricksets.Add(new DictionaryStringList());
        }
    }

    public void AddTrick(DictionaryString trick, int tricksetId)
    {
        // An id at or past Count logs an error and the trick is dropped; a null trickset entry
        // also drops it, but without a message.
        if (tricksetId >= tricksets.Count)
        {
            Debug.LogError("Trickset id is out of bounds!");
        }
        else
        {
            var anyTrickset = tricksets[tricksetId];

            if (anyTrickset != null) anyTrickset.Add(trick);
        }
    }

    public void AddLevelData(string key, int value)
    {
        // A duplicate key logs an error and keeps the first value.
        if (!Data.ContainsKey(key))
        {
            Data.Add(key, value);
        }
        else
        {
            Debug.LogError("Key already exists!");
        }
    }

    /// <summary>The file Save writes for this name (Save keeps an already set FileName).</summary>
    public string GetSavePath(string fileN)
    {
        return path + (fileName == string.Empty ? fileN : fileName) + ".cyvatra";
    }

    public string Save(string fileN)
    {
        // The first Save fixes the file name and later calls ignore fileN, so Save("a") followed
        // by Save("b") writes a.cyvatra both times.
        if (fileName == string.Empty)
        {
            fileName = fileN;
        }

        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new CustomSerializationBinder();
        // File.Create overwrites an existing file of the same name.
        FileStream file = File.Create(path + fileName + ".cyvatra");
        bf.Serialize(file, this);
        file.Close();

        return path + fileName + ".cyvatra";
    }

    public static SaveData Load(string fileName)
    {
        string filePath = path + fileName;

        // A missing file logs an error and returns null, so callers receive a null level.
        if (File.Exists(filePath))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new CustomSerializationBinder();
            FileStream file = File.Open(filePath, FileMode.Open);
            SaveData result = (SaveData)bf.Deserialize(file);
            file.Close();

            return result;
        }
        else
        {
            Debug.LogError("Couldn't load the level.");

            return null;
        }
    }
}
}
