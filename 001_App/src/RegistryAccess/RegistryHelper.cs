using Microsoft.Win32;

namespace RegistryAccess
{
	/// <summary>
	/// Key and value access below a registry root, by a subkey path relative to it.
	/// </summary>
	public static class RegistryHelper
	{
		private static RegistryKey Root(RegistryHive hive)
		{
			return RegistryKey.OpenBaseKey(hive, RegistryView.Default);
		}

		/// <summary>
		/// Opens the key for writing, creating it and any missing parents first.
		/// </summary>
		public static RegistryKey CreateKey(RegistryHive hive, string path)
		{
			return Root(hive).CreateSubKey(path);
		}

		public static bool KeyExists(RegistryHive hive, string path)
		{
			using (RegistryKey key = Root(hive).OpenSubKey(path))
			{
				return key != null;
			}
		}

		/// <summary>
		/// Null when the key does not exist.
		/// </summary>
		public static RegistryKey OpenWritableKey(RegistryHive hive, string path)
		{
			return Root(hive).OpenSubKey(path, true);
		}

		/// <summary>
		/// Writes a string value, creating the key when it is missing.
		/// </summary>
		public static void SetValue(RegistryHive hive, string path, string name, string value)
		{
			using (RegistryKey key = CreateKey(hive, path))
			{
				key.SetValue(name, value);
			}
		}

		/// <summary>
		/// The value as text (a DWORD reads as its decimal digits); null when the key or the value
		/// is missing.
		/// </summary>
		public static string GetValue(RegistryHive hive, string path, string name)
		{
			using (RegistryKey key = Root(hive).OpenSubKey(path))
			{
				return key?.GetValue(name)?.ToString();
			}
		}
	}
}
