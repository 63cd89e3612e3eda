/*
 * Lists and toggles desktop items. Per-user registry values under one key decide which system
 * shortcuts count as visible. ListDesktopItems joins the descriptions of the visible shortcuts
 * with the folder and file names found on the common and per-user desktops.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using ShortcutTypes;
using EnumAttributes;
using static RegistryAccess.RegistryHelper;
using static Strings2.StringTable;

namespace DesktopShortcuts
{
	public class DesktopShortcutFinder 
	{
        private static readonly Dictionary<ShortcutKind, string> ShortcutValueNames = new Dictionary<ShortcutKind, string>
        {
	        { ShortcutKind.Computer, GetString(8248) },
	        { ShortcutKind.UserFiles, GetString(8328) },
	        { ShortcutKind.Network, GetString(8408) },
	        { ShortcutKind.RecycleBin, GetString(8488) },
	        { ShortcutKind.ControlPanel, GetString(8568) }
        };
		private static readonly string RegistryKeyPath = GetString(8082);
        
		/// <summary>
		/// Writes one of two fixed strings as the kind's value. A kind that is not in the
		/// dictionary throws KeyNotFoundException, and the method returns true otherwise.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool SetShortcutEnabled(ShortcutKind kind, bool enabled = true)
		{
			var valueName = ShortcutValueNames[kind];
			var data = enabled ? GetString(8648) : GetString(6734);
			SetValue(RegistryHive.CurrentUser, RegistryKeyPath, valueName, data);
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static List<string> GetVisibleShortcutNames()
		{
			List<string> names = new List<string>();
			foreach (var entry in ShortcutValueNames)
			{
				var valueName = entry.Value;
				var value = GetValue(RegistryHive.CurrentUser, RegistryKeyPath, valueName);
				// A kind is visible when its value equals the GetString(8656) string; Recycle Bin
				// is also visible when the value read is null.
				if (value != GetString(8656) &&
				    !(entry.Key == ShortcutKind.RecycleBin && value == null)) continue;
				
				// Description is null for an enum member without a DescriptionAttribute, and that
				// null is still added.
				var description = GetDescription(entry.Key);
				names.Add(description);
			}

			return names;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string GetDescription(ShortcutKind kind)
		{
			return EnumExtensions.GetAttribute<DescriptionAttribute>(kind)?.Description;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<string> ListDesktopItems()
		{
			List<string> items = GetVisibleShortcutNames();
			var commonDesktop = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
			var userDesktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			// Items come in this order: shortcut names, common desktop folders, common files, user
			// folders, then user files. Names that appear on both desktops are kept twice.
			items = items.Concat(Directory.GetDirectories(commonDesktop)).Concat(Directory.GetFiles(commonDesktop))
						.Concat(Directory.GetDirectories(userDesktop)).Concat(Directory.GetFiles(userDesktop)).ToList();
			for (var i = 0; i < items.Count; i++)
			{
				var text = items[i];
				// Removes each desktop path plus its separator string, leaving bare names.
				text = text.Replace(commonDesktop + GetString(6652), "").Replace(userDesktop + GetString(6652), "");
				items[i] = text;
			}

			return items;
		}
    }
}
