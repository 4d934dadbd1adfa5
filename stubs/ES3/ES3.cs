// Stand-in for Easy Save 3 (ES3): each key's value is kept as JSON (System.Text.Json, public fields included)
// in one file, SaveFile.es3, in Application.persistentDataPath. The file is read on every call, so a change
// of GAME_DATA_DIR (each test its own folder) is followed at once.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using UnityEngine;

public static class ES3
{
    const string FileName = "SaveFile.es3";

    static readonly JsonSerializerOptions options = new JsonSerializerOptions
    {
        IncludeFields = true,
        NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
    };

    static readonly object fileLock = new object();

    static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, FileName); }
    }

    static JsonObject ReadFile()
    {
        string path = FilePath;
        if (!File.Exists(path))
        {
            return new JsonObject();
        }
        string text = File.ReadAllText(path);
        if (string.IsNullOrWhiteSpace(text))
        {
            return new JsonObject();
        }
        return JsonNode.Parse(text).AsObject();
    }

    public static void Save<T>(string key, T value)
    {
        lock (fileLock)
        {
            JsonObject data = ReadFile();
            data[key] = JsonSerializer.SerializeToNode(value, options);
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string temp = path + ".tmp";
            File.WriteAllText(temp, data.ToJsonString());
            File.Move(temp, path, true);
        }
    }

    /// <summary>Throws KeyNotFoundException when the key was never saved.</summary>
    public static T Load<T>(string key)
    {
        lock (fileLock)
        {
            JsonObject data = ReadFile();
            if (!data.ContainsKey(key))
            {
                throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + FilePath + "\"");
            }
            JsonNode node = data[key];
            return node == null ? default(T) : node.Deserialize<T>(options);
        }
    }

    public static T Load<T>(string key, T defaultValue)
    {
        lock (fileLock)
        {
            JsonObject data = ReadFile();
            if (!data.ContainsKey(key))
            {
                return defaultValue;
            }
            JsonNode node = data[key];
            return node == null ? default(T) : node.Deserialize<T>(options);
        }
    }

    public static bool KeyExists(string key)
    {
        lock (fileLock)
        {
            return ReadFile().ContainsKey(key);
        }
    }
}
