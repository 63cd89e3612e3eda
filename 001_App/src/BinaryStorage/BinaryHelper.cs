/*
 * Saves and loads object graphs as binary files through BinaryFormatter. Both directions take
 * their formatter from CreateFormatter, which attaches SerializationTypeBinder. On load, every
 * type name in the stream is therefore resolved only inside the executing assembly, and any other
 * name throws SerializationException.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.Reflection;

namespace BinaryStorage
{
    public class BinarySerializer
    {
        public static T LoadBinary<T>(string path)
        {
            T ret;
            ret = default(T);
            // FileShare.ReadWrite lets the file be read while another handle still has it open for
            // writing.
            using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                ret = (T)CreateFormatter().Deserialize(stream);
            }
            return ret;
        }

        public static void SaveBinary(object src, string desFilePath){
            // A null source returns without touching the file, so any earlier contents stay as
            // they were.
            if(src ==null){
                return;
            }
            Stream stream = null;
            try{
                IFormatter formatter = CreateFormatter();
                // FileMode.Create truncates an existing file before serialization starts, so a
                // failure partway leaves a partial file behind.
                stream = new FileStream(desFilePath, FileMode.Create, FileAccess.Write, FileShare.None);
                formatter.Serialize(stream, src);
            }
            catch (Exception ex){
                throw ex;
            }
            finally{
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        public static IFormatter CreateFormatter()
        {
            return new BinaryFormatter()
            {
                Binder = new Serialization.SerializationTypeBinder()
            };
        }
    }
}

namespace Serialization
{
    public class SerializationTypeBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override Type BindToType(string srcAssemblyName, string srcTypeName)
        {
            // The assembly name from the stream is ignored; the type name must be a full name that
            // exists in the executing assembly.
            Assembly assembly = Assembly.GetExecutingAssembly();
            Type boundType = assembly.GetType(srcTypeName);
            if (boundType == null)
            {
                throw new System.Runtime.Serialization.SerializationException("Unexpected type in serialized data: " + srcTypeName);
            }
            return boundType;
        }
    }
}
