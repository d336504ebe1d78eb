using System;
using System.IO;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class SaveLoadFile : MonoBehaviour
{
    public SaveLoadFile() {
    }

    public static void Save(object obj, string path, string fileName, Type type) {
        Stream stream = File.Open(
            RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "/"), fileName),
            FileMode.Create);
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binfo =
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        try {
            binfo.Serialize(stream, obj);
        } finally {
            stream.Close();
        }
    }

    public static object Load(string path, string fileName, Type type) {
        object obj = null;
        Stream stream = File.Open(
            RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "/"), fileName),
            FileMode.Open, FileAccess.Read);
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter binfo =
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        try {
            obj = binfo.Deserialize(stream);
        } finally {
            stream.Close();
        }
        return obj;
    }

    public static bool Exists(string path, string fileName) {
        FileInfo f = new FileInfo(
            RuntimeServices.op_Addition(RuntimeServices.op_Addition(path, "/"), fileName));
        return null != f && f.Exists;
    }
}
