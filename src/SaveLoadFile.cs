/*
 * Static helpers that write an object graph to a file with BinaryFormatter, read it back, and test
 * whether the file exists, joining directory and file name with "/".
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class SaveLoadFile : MonoBehaviour
{
    public SaveLoadFile() {
    }

    public static void Save(object obj, string path, string fileName, Type type) {
        // FileMode.Create makes a new file or overwrites an existing one.
        Stream stream = File.Open(
            path + "/" + fileName,
            FileMode.Create);
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter =
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        // The stream is closed even when serialization throws, and the exception still reaches the
        // caller.
        try {
            formatter.Serialize(stream, obj);
        } finally {
            stream.Close();
        }
    }

    public static object Load(string path, string fileName, Type type) {
        object loaded = null;
        // Opening for read throws when the file is missing, so callers can check Exists first.
        Stream stream = File.Open(
            path + "/" + fileName,
            FileMode.Open, FileAccess.Read);
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter =
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        try {
            loaded = formatter.Deserialize(stream);
        } finally {
            stream.Close();
        }
        // The result is an untyped object that the caller must cast.
        return loaded;
    }

    public static bool Exists(string path, string fileName) {
        FileInfo f = new FileInfo(
            path + "/" + fileName);
        return null != f && f.Exists;
    }
}
