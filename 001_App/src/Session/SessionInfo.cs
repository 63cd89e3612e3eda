using System;

namespace Session
{
	public static class SessionInfo
	{
		/// <summary>
		/// True on Windows NT 6.0 (Vista) or later; false on any other system.
		/// </summary>
		public static bool IsVistaOrLater()
		{
			OperatingSystem os = Environment.OSVersion;
			return os.Platform == PlatformID.Win32NT && os.Version.Major >= 6;
		}
	}
}
