/*
 * Saves and loads object graphs with the .NET BinaryFormatter. Both directions use a binder that
 * resolves every stored type name against the running assembly. Serialize lets write errors
 * propagate after it closes the file. Deserialize reports its outcome as a DeserializeResult:
 * missing file, empty file, error while reading, or success with the object.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;
using System.Runtime.Serialization;
using System.Reflection;

namespace Tavern.Core.Profiler
{
    public static class BinarySerializer
    {
        #region SERIALIZE

        public static void Serialize(object obj, string fileName)
        {
            // FileMode.Create replaces an existing file or creates a new one.
            var fs = new FileStream(fileName, FileMode.Create);
            var formatter = new BinaryFormatter();
            formatter.Binder = new VersionDeserializationBinder();

            try
            {
                formatter.Serialize(fs, obj);
            }
            finally
            {
                fs.Close();
            }
        }
        #endregion

        #region DESERIALIZE
        public static DeserializeResult Deserialize(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return new DeserializeResult { Data = null, Type = DeserializeResultType.FileNotFound };
            }

            var file = new FileInfo(fileName);

            if (file.Length == 0)
            {
                return new DeserializeResult { Data = null, Type = DeserializeResultType.FileEmpty };
            }

            // The stream is opened outside the try, so an error while opening propagates instead
            // of becoming an Error result.
            var fs = new FileStream(fileName, FileMode.Open);
            object obj = null;

            
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new VersionDeserializationBinder();
                obj = formatter.Deserialize(fs);
            }
            catch (Exception)
            {
                // Any exception while reading becomes an Error result, and the finally block still
                // closes the stream.
                return new DeserializeResult { Data = null, Type = DeserializeResultType.Error };
            }
            finally
            {
                fs.Close();
            }
            

            return new DeserializeResult { Data = obj, Type = DeserializeResultType.Success };
        }
        #endregion
    }
    public sealed class VersionDeserializationBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (!string.IsNullOrEmpty(assemblyName) && !string.IsNullOrEmpty(typeName))
            {
                Type typeToDeserialize = null;

                // The stored assembly name is swapped for the running assembly's full name, so
                // data written by another build of the assembly maps to the current types.
                assemblyName = Assembly.GetExecutingAssembly().FullName;

                // The following line of code returns the type. 
                typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));

                // Type.GetType returns null when the type is not found in that assembly.
                return typeToDeserialize;
            }

            // An empty assembly name or type name gives null.
            return null;
        }
    }
}
