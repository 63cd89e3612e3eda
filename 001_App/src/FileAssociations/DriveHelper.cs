/*
 * Manages a custom icon per drive letter and reports drive and disk details. A custom icon path
 * can live in two places: a profile store, and the unnamed value of a current-user registry key
 * built from entries 10444, the letter and 10572. Reading prefers the profile store, then the
 * registry, then the shell's default drive icon, and clearing removes both. The other methods list
 * drives through DriveInfo, test whether a Fixed drive sits on a USB bus through a storage
 * property query, and copy WMI disk objects onto SystemInventory by property name.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Strings2;
using KeyTypes;
using AppDataStorage;
using RegistryAccess;
using ShellIcons;
using NativeMethods;
using Messaging2;
using Archive;
using DriveStorage;
using App.SystemInfo;
using TypeConversion;

namespace FileAssociations
{
    public class DriveHelper
    {
        /// <summary>
        /// 替换默认图标
        /// </summary>
        /// <param name="driveLetter">盘符可以为小写，因为DriveInfo.Name返回的是大写的盘符，防止英文符号错乱，也支持其他语言的字母</param>
        /// <param name="iconFilePath">完整图标文件路径</param>
        public static Boolean SetDefaultIconPath(char driveLetter, String iconFilePath)
        {
            // A missing file is still accepted when the path contains entry 5312 and the part
            // before its first occurrence exists. Otherwise a FileNotFoundException is thrown,
            // with a different message prefix for each case.
            if (!File.Exists(iconFilePath))
            {
                if (iconFilePath.Contains(StringTable.GetString(5312)))
                {
                    String filePath = iconFilePath.Remove(iconFilePath.IndexOf(StringTable.GetString(5312)));
                    if (!File.Exists(filePath))
                    {
                        throw new FileNotFoundException(StringTable.GetString(10406) + iconFilePath);
                    }
                }
                else
                {
                    throw new FileNotFoundException(StringTable.GetString(10422) + iconFilePath);
                }
            }
            // ReadRegistryDriveIcon reads this same key path. The letter is inserted as given, and
            // Windows registry key names are not case-sensitive.
            String driveIconKeyPath = StringTable.GetString(10444) + driveLetter + StringTable.GetString(10572);
            using (var key = RegistryHelper.CreateKey(RegistryHive.CurrentUser, driveIconKeyPath))
                key.SetValue(String.Empty, iconFilePath, RegistryValueKind.String);
            // Success always returns true, and every failure path throws instead.
            return true;
        }
        public static void SetDriveIconPath(Char driveLetter, String iconFilePath)
        {
            // Only the profile store is written here, and the registry key is left untouched.
            ProfileStore.SaveEntry(driveLetter, iconFilePath);
        }

        /// <summary>
        /// 获取当前盘符绑定的图标
        /// </summary>
        /// <param name="driveLetter">盘符可以为小写，因为DriveInfo.Name返回的是大写的盘符，防止语言包不同错乱，也支持其他语言的字母</param>
        public static Icon GetDriveIcon(char driveLetter)
        {
            Icon icon = null;
            var kpv = GetValue(driveLetter);
            if (kpv != null)
            {
                String filePath = kpv.Value.Name;
                // A stored path that does not exist is retried relative to the drive's root, built
                // from the letter and entry 7888. Path.Combine returns filePath unchanged when it
                // is already rooted.
                if (!File.Exists(filePath))
                {
                    filePath = Path.Combine(driveLetter.ToString() + StringTable.GetString(7888), filePath);
                }
                if (File.Exists(filePath))
                {
                    icon = Icon.ExtractAssociatedIcon(filePath);
                }
                else
                {
                    // 使用系统默认的
                    icon = ShellIconProvider.GetDriveLetterIcon(driveLetter, false);
                }
            }
            else
            {
                icon = ShellIconProvider.GetDriveLetterIcon(driveLetter, false);
            }
            return icon;
        }

        /// <summary>
        /// 通过盘符移除自定义图标，恢复默认的
        /// </summary>
        /// <param name="driveLetter">盘符，不区分大小写</param>
        public static bool ClearDriveIcon(char driveLetter)
        {
            // The non-short-circuit | runs both deletions even when the first succeeds, and the
            // result is true if either store held an entry.
            return ProfileStore.DeleteProfile(driveLetter) | DeleteDriveIconKey(driveLetter); // 删除自定义图标
                                                                                             // 再从注册表移除
        }

        /// <summary>
        /// 恢复系统默认的
        /// </summary>
        public static bool DeleteDriveIconKey(char driveLetter)
        {
            bool rv = false;
            String driveIconsKeyPath = StringTable.GetString(10444);

            // The test is on the letter's own subkey. DeleteSubKeyTree then removes it with
            // everything under it, including the icon subkey that SetDefaultIconPath creates; the
            // method returns false when nothing existed.
            if (RegistryHelper.KeyExists(RegistryHive.CurrentUser, driveIconsKeyPath + driveLetter))
            {
                using (var key = RegistryHelper.OpenWritableKey(RegistryHive.CurrentUser, driveIconsKeyPath))
                    key.DeleteSubKeyTree(driveLetter.ToString());
                rv = true;
            }
            return rv;
        }

        private static NameAndCode? GetValue(char driveLetter)
        {
            // The profile store wins over the registry, and null means neither holds an entry.
            var kpv = ReadStoredValue(driveLetter);
            if (kpv == null)
                kpv = ReadRegistryDriveIcon(driveLetter);
            return kpv;
        }

        private static NameAndCode? ReadStoredValue(char driveLetter)
        {
            return ProfileStore.ReadProfileEntry(driveLetter);
        }

        // 通过自定义处理
        private static NameAndCode? ReadRegistryDriveIcon(char driveLetter)
        {
            NameAndCode? kpv = null;
            String driveIconKeyPath = StringTable.GetString(10444) + driveLetter + StringTable.GetString(10572);
            if (RegistryHelper.KeyExists(RegistryHive.CurrentUser, driveIconKeyPath))
            {
                var key = RegistryHelper.OpenWritableKey(RegistryHive.CurrentUser, driveIconKeyPath);
                var v = key.GetValue(String.Empty);
                // The key is closed right after the read, and the value object stays usable.
                key.Close();
                if (v != null)
                {
                    // Registry entries carry only the path, so Code is set to 0.
                    kpv = new NameAndCode() { Name = v.ToString(), Code = 0 };
                }
            }
            return kpv;
        }

        /// <summary>
        /// 判断是否是移动磁盘
        /// </summary>
        /// <param name="driveLetter">盘符</param>
        /// <returns>返回true是移动磁盘，false则不是移动磁盘</returns>
        public static bool IsRemovableDrive(char driveLetter)
        {
            // DriveInfo accepts a bare letter as the drive name. Only Removable drives, or Fixed
            // drives found on a USB bus, give true; every other DriveType gives false.
            DriveInfo di = new DriveInfo(driveLetter.ToString());
            // 其中分可移动驱动器或固定驱动器，实际使用时可以使用DriveType进行
            // 判断，DriveType是枚举变量，有Fixed,CDRom,Network,NoRootDirectory,
            // Ram,Removable和Unknown 7种选项
            bool isRemovable = di.DriveType == DriveType.Removable;
            if (!isRemovable && di.DriveType == DriveType.Fixed) // 当为固定驱动器时，可能是移动磁盘或者SD卡插到读卡器中（即在win7中的文件里仍显示本地磁盘，而xp中显示可移动磁盘）
                isRemovable = IsRemovableFixed(driveLetter);
            return isRemovable;
        }

        private static bool IsRemovableFixed(char driveLetter)
        {
            // The device path comes from format entry 10600 filled with the letter. The handle is
            // opened read-only with read/write sharing.
            string rootPath = String.Format(StringTable.GetString(10600), driveLetter);
            uint ioctlStorageQueryProperty = 0x2D1400; //IOCTL_STORAGE_QUERY_PROPERTY
            var hFile = Win32Methods.CreateFile(rootPath,
                                FileAccess.Read,
                                FileShare.ReadWrite,
                                IntPtr.Zero,
                                FileMode.Open,
                                0,
                                IntPtr.Zero);
            // A standard query for the device descriptor asks the driver which bus the device is
            // attached to.
            StoragePropertyQuery query = new StoragePropertyQuery();
            query.PropertyId = StoragePropertyId.StorageDeviceProperty;
            query.QueryType = StorageQueryType.PropertyStandardQuery;

            int nBytesReturned = 0;
            StorageDeviceDescriptor result = new StorageDeviceDescriptor();
            Win32Methods.DeviceIoControl(hFile, ioctlStorageQueryProperty,
                ref query,
                Marshal.SizeOf(query),
                ref result,
                Marshal.SizeOf(result),
                out nBytesReturned,
                IntPtr.Zero);
            // The handle is closed before the check, because the call has already filled result.
            Win32Methods.CloseHandle(hFile);
            // Only a USB bus type counts, so a USB disk or card reader reported as Fixed returns
            // true. Any other bus type returns false.
            return result.BusType == StorageBusType.BusTypeUsb;
        }

        /// <summary>
        /// 获取win7的全部盘符
        /// </summary>
        public static List<DriveEntry> GetDriveInfos()
        {
            List<DriveEntry> rv = new List<DriveEntry>();
            // Adds one entry per drive, in the order DriveInfo.GetDrives returns them, including
            // drives that are not ready.
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                var dv = ToDriveEntry(drive);
                rv.Add(dv);
            }
            return rv;
        }

        /// <summary>
        /// 获取单个盘符
        /// </summary>
        /// <param name="drive"></param>
        public static DriveEntry ToDriveEntry(DriveInfo drive)
        {
            var entry = new DriveEntry();
            entry.Name = drive.Name;
            entry.SetDriveType(drive.DriveType);
            // Label, sizes and format are read only for ready drives, because DriveInfo throws
            // IOException on those properties otherwise. A drive that is not ready keeps only its
            // name and type.
            if (drive.IsReady)
            {
                entry.SetVolumeLabel(drive.VolumeLabel);
                entry.SetTotalSize(drive.TotalSize);
                entry.SetFreeSpace(drive.TotalFreeSpace);
                entry.SetFileSystem(drive.DriveFormat);
            }
            return entry;
        }

        /// <summary>
        /// 将ManagementObject的属性赋值到新建的对象
        /// </summary>
        /// <param name="wmiObject"></param>
        private static T MapTo<T>(ManagementObject wmiObject) where T : class
        {
            if (wmiObject == null)
                return null;
            T item = default(T);
            // Activator.CreateInstance needs a public parameterless constructor on T and otherwise
            // throws MissingMethodException.
            item = Activator.CreateInstance(typeof(T)) as T;
            PropertyInfo[] properties = item.GetType().GetProperties();
            var wmiProperties = wmiObject.Properties;
            foreach (PropertyInfo pi in properties)
            {
                if (!pi.CanWrite)
                    continue;
                bool found = false;
                // Names are compared with case-sensitive Equals, so a property named Size matches
                // a WMI property Size but not size.
                foreach (var p in wmiProperties)
                {
                    if (p.Name.Equals(pi.Name))
                        found = true;
                }
                if (!found) // 若ManagementObject没有的属性，则不给默认赋值
                    continue;
                else
                {
                    var v = wmiObject[pi.Name];
                    pi.SetValue(item, ConvertExtensions.ConvertToType(pi.PropertyType, v), null);
                }
            }
            return item;
        }

        /// <summary>
        /// 获取win7事务硬盘的全部基本信息
        /// </summary>
        public static List<SystemInventory> GetWmiDisks()
        {
            List<SystemInventory> rv = new List<SystemInventory>();
            // The WQL query text comes from entry 10620. Each returned object becomes one
            // SystemInventory, in result order.
            ManagementObjectSearcher driveSearcher = new ManagementObjectSearcher(new SelectQuery(StringTable.GetString(10620)));

            foreach (ManagementBaseObject mo in driveSearcher.Get())
            {
                SystemInventory item = MapTo<SystemInventory>((ManagementObject)mo);
                rv.Add(item);
            }
            return rv;
        }
    }
}
