/*
 * Looks up objects by name in the Resources resource manager and returns them cast to the
 * requested type, or null or default(T) when the name is not found.
 */
namespace ResourceHelpers
{
    using CommonUtil.Properties;
    using System.Drawing;
    using System.Runtime.CompilerServices;

    public class ResourceImages
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Bitmap GetBitmapResource(string resourceName)
        {
            object @object = Resources.ResourceManager.GetObject(resourceName);
            if (@object != null)
            {
                return (Bitmap)@object;
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetResource<T>(string resourceName)
        {
            object @object = Resources.ResourceManager.GetObject(resourceName);
            if (@object != null)
            {
                // A stored object of another type throws InvalidCastException instead of returning
                // default.
                return (T)@object;
            }
            return default(T);
        }
    }
}
