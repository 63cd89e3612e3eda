/*
 * Deep-copies an object by writing it to JSON and reading back a new instance, so only what that
 * JSON round trip keeps survives.
 */
using System.Runtime.Serialization.Formatters.Binary;

namespace ObjectCloning
{
    public static class CloneExtensions
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static T Copy<T>(this T obj) where T : class
        {
            var data = JsonStorage.JsonHelper.SerializeToJson(obj, false);

            return JsonStorage.JsonHelper.DeserializeJson<T>(data);
        }
    }
}
