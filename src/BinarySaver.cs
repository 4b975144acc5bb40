/*
 * Writes and reads the Archive file with BinaryFormatter. SerializeObject replaces any existing
 * file with the whole object graph. DeserializeObject opens the file, lets ArchiveBinder check
 * every type named in the stream, and returns the Archive or null. Callers check hasFile first,
 * because FileMode.Open on a missing file throws an exception that is not caught here.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class BinarySaver
{
    public void SerializeObject(object toSerialize, string archiveFile)
    {
        FileStream fs = new FileStream(archiveFile, FileMode.Create);//避免重复读另一个文件，在原有文件覆盖
        BinaryFormatter formatter = new BinaryFormatter();//新建一个二进制文件放对用户输入的一个转化和解除
        formatter.Serialize(fs, toSerialize);//对文件的一个读写
        fs.Close();
    }

    public Archive DeserializeObject(string archiveFile)
    {
        FileStream fs = new FileStream(archiveFile, FileMode.Open);
        BinaryFormatter formatter = new BinaryFormatter();
        // The binder decides which types the stream may create. A type it refuses, or a corrupted
        // or truncated file, makes Deserialize throw SerializationException: the file is then
        // closed and refused with null, as one of another type.
        formatter.Binder = new ArchiveBinder();
         Archive archive = null;
        object deserialized = null;
        try { deserialized = formatter.Deserialize(fs); } catch (SerializationException) { }
        // The exact type comparison also refuses a subclass of Archive.
        if (deserialized != null && deserialized.GetType() == typeof(Archive))
        {
            archive = deserialized as Archive;
        }
        else
        {
            fs.Close();
            Debug.LogWarning("error archive.");
            return null;
        }
        fs.Close();
        return archive;
    }

    public bool hasFile(string fileName)
    {
        return File.Exists(fileName);
    }

    // Only lets the save file's own types through
    private class ArchiveBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // The assembly-qualified name is tried first; the bare name is the fallback, which
            // looks in the calling assembly and mscorlib.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null)
            {
                type = Type.GetType(typeName);
            }
            if (type == null || !isAllowed(type))
            {
                throw new SerializationException("type not allowed in archive: " + typeName);
            }
            return type;
        }

        private static bool isAllowed(Type type)
        {
            // Arrays are judged by their element type, so int[] passes while an array of any other
            // class fails.
            if (type.IsArray)
            {
                return isAllowed(type.GetElementType());
            }
            // Enums such as gameEventType pass here.
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return true;
            }
            if (type == typeof(Archive) || type == typeof(EngineInfo) || type == typeof(EventBuffInfo))
            {
                return true;
            }
            // Generic collections pass only when every type argument passes, which is how
            // Dictionary<int, EngineInfo> and List<EventBuffInfo> are admitted.
            if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
            {
                foreach (Type arg in type.GetGenericArguments())
                {
                    if (!isAllowed(arg))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
    }
}
