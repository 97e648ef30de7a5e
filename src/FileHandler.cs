using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Linq;

/// <summary>
/// Saves and loads lists as JSON files under Application.persistentDataPath. SaveToJSON wraps the
/// list in JsonHelper's Items array, since Unity's JsonUtility does not serialize a bare top-level
/// array. ReadFromJSON unwraps it back into a List. DeleteFile empties the file rather than
/// removing it, and ReadFromJSON treats an empty file as an empty list.
/// </summary>
public static class FileHandler
{
    public static void SaveToJSON<T>(List<T> toSave, string filename)
    {
        Debug.Log(GetPath(filename));
        string content = JsonHelper.ToJson(toSave.ToArray());
        WriteFile(GetPath(filename), content);
    }

    public static List<T> ReadFromJSON<T>(string filename)
    {
        string content = ReadFile(GetPath(filename));

        // A missing file and an emptied file both read as "", and "{}" is an object with no Items;
        // each of these gives a new empty list.
        if (string.IsNullOrEmpty(content) || content == "{}")
        {
            return new List<T>();
        }

        return JsonHelper.FromJson<T>(content).ToList();
    }

    private static string GetPath(string filename)
    {
        return Application.persistentDataPath + "/" + filename;
    }

    private static void WriteFile(string path, string content)
    {
        // FileMode.Create truncates an existing file, so each save replaces the previous contents.
        using (StreamWriter writer = new StreamWriter(new FileStream(path, FileMode.Create)))
        {
            writer.Write(content);
        }
    }
    public static void DeleteFile(string filename)
    {
        string path = GetPath(filename);
        if (File.Exists(path))
        {
            File.WriteAllText(path, "");
        }
    }
    private static string ReadFile(string path)
    {
        if (File.Exists(path))
        {
            using (StreamReader reader = new StreamReader(path))
            {
                return reader.ReadToEnd();
            }
        }
        return "";
    }
}
/// <summary>
/// Round-trips arrays through JsonUtility by placing them in the Items field of a serializable
/// wrapper, which produces text of the form {"Items":[...]}.
/// </summary>
public static class JsonHelper
{
    public static T[] FromJson<T>(string json)
    {
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
        return wrapper.Items;
    }

    public static string ToJson<T>(T[] array)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.Items = array;
        return JsonUtility.ToJson(wrapper);
    }

    public static string ToJson<T>(T[] array, bool prettyPrint)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.Items = array;
        return JsonUtility.ToJson(wrapper, prettyPrint);
    }

    [System.Serializable]
    private class Wrapper<T>
    {
        public T[] Items;
    }
}
