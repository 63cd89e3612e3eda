/*
 * Holds a workspace path under the app data folder, fixed when the class loads, and deletes that
 * folder and everything in it on request.
 */
using System.IO;
using KeyTypes;
using System.Runtime.CompilerServices;
using static AppStorage.AppPaths;
using static Strings2.StringTable;

namespace TempWorkspaces
{
	public class TempWorkspace 
	{
		private static string workspacePath = Path.Combine(AppDataFolder, GetString(8068));

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetWorkspacePath()
		{
			return workspacePath;
		}
        
        [MethodImpl(MethodImplOptions.NoInlining)]
		public static void ClearWorkspace()
        {
	        var directory = new DirectoryInfo(workspacePath);
	        // A missing folder makes this a no-op, and the folder is not recreated afterwards.
	        if (directory.Exists)
	        {
                Directory.Delete(workspacePath, true);
	        }
        }
	}
}
