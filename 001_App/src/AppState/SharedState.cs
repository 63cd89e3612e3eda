using System.Collections.Generic;

namespace AppState
{
    /// <summary>
    /// Values shared across the application, one per key; setting a key again replaces its value.
    /// </summary>
    public class SharedState
    {
        public static readonly SharedState Default = new SharedState();

        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetValue<T>(T value, string key)
        {
            values[key] = value;
        }
    }
}
