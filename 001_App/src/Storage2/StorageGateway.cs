/*
 * Sends saving and loading through one static storageMode switch. Json goes through JsonHelper
 * with the encrypt flag, and Xml goes through BinarySerializer. Because the mode is global,
 * changing it changes the format for every caller at once. With a mode other than these two, Save
 * writes nothing and Load returns null.
 */
using System.Runtime.CompilerServices;
using BinaryStorage;
using JsonStorage;

namespace Storage2
{
    public class StorageGateway
    {
        /// <summary>
        /// 序列化方式
        /// </summary>
        public static StorageMode storageMode;

        /// <summary>
        /// 序列化对象到指定路径
        /// </summary>
        /// <param name="value">序列化对象</param>
        /// <param name="path">序列化路径</param>
        /// <param name="encrypt">是否加密</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Save(
            object value,
            string path,
            bool encrypt = false)
        {
            // A null value is skipped, so any existing file at the path is left unchanged.
            if (value == null)
            {
                return;
            }

            switch (storageMode)
            {
                case StorageMode.Json:

                    // encrypt is used only on the JSON path; the binary path ignores it.
                    JsonHelper.SaveJson(value, path, encrypt);

                    break;

                case StorageMode.Xml:

                    BinarySerializer.SaveBinary(value, path);

                    break;
            }
        }

        /// <summary>
        /// 从指定路径中反序列化对象
        /// </summary>
        /// <param name="path">序列化路径</param>
        /// <param name="encrypt">是否加密，默认false</param>
        /// <returns>反序列化得到的对象</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static V Load<V>(string path, bool encrypt = false) where V : class
        {
            // default(V) is null because V is constrained to a class, so an unmatched mode returns
            // null.
            V result = default(V);

            switch (storageMode)
            {
                case StorageMode.Json:

                    result = JsonHelper.LoadJson<V>(path, encrypt);

                    break;

                case StorageMode.Xml:

                    result = BinarySerializer.LoadBinary<V>(path);

                    break;
            }

            return result;
        }


    }
}
