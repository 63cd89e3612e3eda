/*
 * Keeps one process-wide collection of icon entries, loaded by the static constructor from a
 * config file under the application data folder and saved back to that file after every change.
 * When the file is missing, a default copy is written from embedded resources before loading. If
 * no file results, the collection stays null: lookups return null and removals return false until
 * SetIcon or AddIcon create an empty collection. Keys match case-insensitively, and the earliest
 * entry wins when keys repeat. HasExtensionIcon reads application settings rather than the
 * collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using AppStorage;
using IconExtraction;
using Strings2;
using ResourceHelpers;
using Settings;

namespace IconLibrary
{
	public class ShellIconStore
	{
		// 设置文件的拓展的图标列表
		private static IconCollection iconList;

		// 设置文件名
		private static string configFileName = StringTable.GetString(5336);

		static ShellIconStore()
		{
			// Runs before any static member is first used, so every caller sees the result of this
			// load attempt.
			LoadIcons();
		}

		/// <summary>
		/// 更新配置文件
		/// </summary>
		public static void LoadIcons()
		{
			// 文件路径
			var filePath = GetConfigFilePath();

			if (!File.Exists(filePath))
			{
				// 不存在自动创建
				ExtractIconsFile(filePath);
			}

			// Checked again because ExtractIconsFile returns silently when the resource is absent,
			// leaving no file to read.
			if (File.Exists(filePath))
			{
				// 读取配置文件
				iconList = new IconCollection();
				// A fresh collection replaces the old one, so calling LoadIcons again reloads from
				// disk.
				iconList.LoadFromFile(filePath);
			}
		}


		/// <summary>
		/// 获得图片所在路径
		/// </summary>
		/// <returns></returns>
		private static string GetConfigFilePath()
		{
			// The folder is created on demand, so loading and saving need no separate setup step.
			var dir = Path.Combine(AppPaths.AppDataFolder, StringTable.GetString(5378));
			if (!Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}
			return Path.Combine(dir, configFileName);
		}

		/// <summary>
		/// 从资源复制默认配置文件到指路径
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static void ExtractIconsFile(string path)
		{
			// The resource name is the config file name without its extension, e.g. "icons.xml"
			// gives "icons".
			var resource = ResourceImages.GetResource<byte[]>(Path.GetFileNameWithoutExtension(configFileName));

			if (resource == null)
			{
				return;
			}

			// FileMode.Create truncates any existing file, so the default contents fully replace
			// it.
			using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write))
			{
				fs.Write(resource, 0, resource.Length);
				fs.Flush();
			}
		}

		/// <summary>
		/// 读取Common默认目录下的文件
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public static IconEntry GetIconFromResource(string key)
		{
			// Parses a separate embedded collection on every call, so entries changed through
			// SetIcon or AddIcon are not seen here.
			var bytes = ResourceImages.GetResource<byte[]>(StringTable.GetString(5396));
			var ms = new MemoryStream();
			ms.Write(bytes, 0, bytes.Length);
			var resourceIcons = new IconCollection();
			resourceIcons.LoadFromStream(ms);
			return resourceIcons.FirstOrDefault(item => item.GetKey().ToUpper() == key.ToUpper());
		}
		/// <summary>
		/// 获得Icon类
		/// </summary>
		/// <param name="iconKey"></param>
		/// <returns></returns>
		public static IconEntry FindIcon(string iconKey)
		{
			if (iconList == null)
				return null;
			// Both sides are upper-cased, so "Txt" finds an entry keyed "TXT"; only the first
			// match is returned.
			return iconList.FirstOrDefault(item => item.GetKey().ToUpper() == iconKey.ToUpper());
		}
		/// <summary>
		/// 获得Icon类
		/// </summary>
		/// <param name="iconKey"></param>
		/// <returns></returns>
		public static Bitmap GetIconBitmap(string iconKey)
		{
			if (string.IsNullOrEmpty(iconKey))
				return null;
			// Dots are trimmed from both ends, so ".txt" and "txt." both look up "txt".
			iconKey = iconKey.Trim(new char[] { '.' });

			var item = FindIcon(iconKey);
			if (item != null)
				return IconExtractor.GetBitmap(item);
			return null;
		}
		/// <summary>
		/// 保存配置文件
		/// </summary>
		private static void SaveIcons()
		{
			// 文件路径
			var filePath = GetConfigFilePath();

			iconList.SaveToFile(filePath, CollectionFormat.Xml);
		}
		/// <summary>
		/// 删除指定文件图标
		/// </summary>
		/// <param name="iconKey"></param>
		/// <returns></returns>
		public static bool RemoveIcon(string iconKey)
		{
			if (iconList == null)
				return false;
			var isRemove = false;
			var iconItem = FindIcon(iconKey);
			if (iconItem != null)
			{
				// Only the first matching entry is removed; later entries with the same key
				// remain.
				iconList.Remove(iconItem);
				SaveIcons();
				isRemove = true;
			}
			return isRemove;
		}
		/// <summary>
		/// 设置自定义图标对应的key
		/// </summary>
		/// <param name="iconKey"></param>
		/// <param name="iconName"></param>
		public static bool SetIcon(string iconKey, string iconName, Icon icon)
		{
			if (iconList == null)
				iconList = new IconCollection();
			var iconItem = FindIcon(iconKey);
			// Icon没有创建
			if (icon == null)
			{
				// Without icon data, only an existing entry can be renamed from iconKey to
				// iconName; nothing to rename returns false.
				if (iconItem == null)
					return false;
				// 修改IconKey
				iconItem.SetKey(iconName);
			}
			else
			{
				// 创建新的Item,会覆盖之前的Icon数据
				var ms = new MemoryStream();
				icon.Save(ms);
				var _iconItem = new IconEntry(iconName);
				_iconItem.SetIconData(ms);
				// The new entry is keyed by iconName, so replacing an entry found under iconKey
				// also renames it.
				_iconItem.SetKey(iconName);
				// 不存在需求添加
				if (iconItem == null)
				{
					iconList.Add(_iconItem);
				}
				else
				{
					// 存在则先替换后追加
					var i = iconList.IndexOf(iconItem);
					// Replaced at the same index, keeping the collection's order.
					iconList[i] = _iconItem;
				}
			}
			SaveIcons();
			return true;
		}
		/// <summary>
		/// 复制图标
		/// </summary>
		/// <param name="newKey"></param>
		/// <param name="newIcon"></param>
		/// <returns></returns>
		public static bool AddIcon(string newKey, Icon newIcon)
		{
			if (iconList == null)
				iconList = new IconCollection();
			var ms = new MemoryStream();
			newIcon.Save(ms);
			var _iconItem = new IconEntry(newKey);
			_iconItem.SetIconData(ms);
			_iconItem.SetKey(newKey);
			// No existing-key check here, so a duplicate key stays hidden behind the earlier entry
			// in FindIcon.
			iconList.Add(_iconItem);
			SaveIcons();
			return true;
		}
		/// <summary>
		/// 是否设置文件本身的图标
		/// </summary>
		/// <param name="extensionName"></param>
		/// <returns></returns>
		public static bool HasExtensionIcon(string extensionName)
		{
			var useFileExten = false;
			// ".TXT" becomes "txt" before the exact comparison with setting names.
			extensionName = extensionName.TrimStart('.').ToLower();
			var setting = SettingsManager.Instance().SystemSetting;
			// True only when the global setting is on and an enabled entry has this exact name.
			if (setting.FileDefaultIcon)
			{
				useFileExten = setting.FileIconList.FirstOrDefault(item => item.Name == extensionName && item.IsUsable) != null;
			}
			return useFileExten;
		}
	}
}
