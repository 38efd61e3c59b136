using System;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Keeps a [Serializable] object in PlayerPrefs as a string: its type's name on the first line,
/// its fields as JSON after it.
/// </summary>
public class PlayerPrefsSerializer
{
    static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

    public static void Save(string key, object obj)
    {
        PlayerPrefs.SetString(key, obj.GetType().AssemblyQualifiedName + "\n" + JsonSerializer.Serialize(obj, obj.GetType(), options));
    }

    public static object Load(string key)
    {
        string[] data = PlayerPrefs.GetString(key).Split('\n', 2);
        return JsonSerializer.Deserialize(data[1], Type.GetType(data[0]), options);
    }
}
