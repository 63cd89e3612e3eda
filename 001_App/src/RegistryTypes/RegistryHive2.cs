using Microsoft.Win32;

namespace RegistryTypes
{
	/// <summary>
	/// Registry roots the helpers open; each value equals the matching Microsoft.Win32.RegistryHive.
	/// </summary>
	public enum RegistryHive2
	{
		CurrentUser = (int)RegistryHive.CurrentUser
	}
}
