// Stand-in for Easy Save 3 (ES3): for real, one JSON file per key under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class ES3
{
    private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.None,
        ObjectCreationHandling = ObjectCreationHandling.Replace,
        DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
        Formatting = Formatting.Indented
    };

    public static void Save<T>(string key, T value)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        // Easy Save 3 by default puts every key into the one file SaveFile.es3, not a file per
        // key.
        File.WriteAllText(KeyPath(key), JsonConvert.SerializeObject(value, typeof(T), Settings));
    }

    public static T Load<T>(string key)
    {
        if (!KeyExists(key))
        {
            throw new KeyNotFoundException("Key \"" + key + "\" was not found in " + Application.persistentDataPath);
        }
        return JsonConvert.DeserializeObject<T>(File.ReadAllText(KeyPath(key)), Settings);
    }

    public static T Load<T>(string key, T defaultValue)
    {
        return KeyExists(key) ? Load<T>(key) : defaultValue;
    }

    public static bool KeyExists(string key)
    {
        return File.Exists(KeyPath(key));
    }

    /// <summary>Names of the files in the folder (relative to persistentDataPath unless rooted).</summary>
    public static string[] GetFiles(string directoryPath)
    {
        string folder = Path.Combine(Application.persistentDataPath, directoryPath);
        if (!Directory.Exists(folder))
        {
            return new string[0];
        }
        string[] files = Directory.GetFiles(folder);
        for (int i = 0; i < files.Length; i++)
        {
            files[i] = Path.GetFileName(files[i]);
        }
        return files;
    }

    /// <summary>Deletes a file given by name (relative to persistentDataPath) or by full path.</summary>
    public static void DeleteFile(string filePath)
    {
        File.Delete(Path.Combine(Application.persistentDataPath, filePath));
    }

    private static string KeyPath(string key)
    {
        return Path.Combine(Application.persistentDataPath, key + ".json");
    }
}
