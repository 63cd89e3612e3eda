/*
 * Deep-copies an object through a JSON round trip, so only what the serializer writes and reads
 * back survives.
 */
using System.Runtime.CompilerServices;
using static JsonStorage.JsonHelper;

namespace ObjectExtensions
{
	public static class ObjectCloner
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static T Copy<T>(this T source) where T : class
		{
			return DeserializeJson<T>(SerializeToJson(source, false));
		}
	}
}
