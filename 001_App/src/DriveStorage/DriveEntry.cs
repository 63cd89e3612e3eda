/*
 * Holds one drive's name, type, capacity, free space, label and file system, and derives display
 * text from them. The raw values are set through separate getter and setter methods that raise no
 * change notifications. After updating them, callers invoke NotifyDisplayedProperties so an
 * observing view rereads the name and the derived strings. The derived properties are computed on
 * each read, so they always reflect the values last set.
 */
using Common2;
using SizeFormatting;
using Strings2;
using System;
using System.IO;

namespace DriveStorage
{
    public class DriveEntry : ObservableObject
    {
        private string name;

        private DriveType driveType;

        private long totalSize;

        private long freeSpace;

        private string volumeLabel;

        private string fileSystem;

        private bool selected;

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        public DriveType GetDriveType()
        {
            return driveType;
        }

        public void SetDriveType(DriveType value)
        {
            driveType = value;
        }

        public long GetTotalSize()
        {
            return totalSize;
        }

        public void SetTotalSize(long value)
        {
            totalSize = value;
        }

        public long GetFreeSpace()
        {
            return freeSpace;
        }

        public void SetFreeSpace(long value)
        {
            freeSpace = value;
        }

        public string GetVolumeLabel()
        {
            return volumeLabel;
        }

        public void SetVolumeLabel(string value)
        {
            volumeLabel = value;
        }

        public string GetFileSystem()
        {
            return fileSystem;
        }

        public void SetFileSystem(string value)
        {
            fileSystem = value;
        }

        public string FullName
        {
            get
            {
                string label = GetVolumeLabel();
                // A null or empty label falls back to a table string chosen by drive type. Types
                // other than Fixed and CDRom keep the null or empty label.
                if (string.IsNullOrEmpty(label))
                {
                    switch (GetDriveType())
                    {
                        case DriveType.Fixed:
                            label = StringTable.GetString(6600);
                            break;
                        case DriveType.CDRom:
                            label = StringTable.GetString(6612);
                            break;
                    }
                }
                // A table string is removed from the drive name before the name and label are
                // placed into a formatted string.
                return string.Format(StringTable.GetString(6630), label, Name.Replace(StringTable.GetString(6652), ""));
            }
        }

        public string FullSize
        {
            get
            {
                // Free space is passed before total size, so the format string's first slot
                // receives the free amount.
                return string.Format(StringTable.GetString(6658), ByteSizeFormatter.FormatSize(GetFreeSpace(), 1), ByteSizeFormatter.FormatSize(GetTotalSize(), 1));
            }
        }

        public int SizeInfo
        {
            get
            {
                // Gives the percentage used. With 25 GB free of 100 GB, freePercent is 25 and the
                // result is 75. The int cast truncates, so 24.6 percent free gives 100 - 24 = 76.
                var freePercent = (double)GetFreeSpace() / (double)GetTotalSize() * 100;
                return 100 - (int)freePercent;
            }
        }

        public string SizeColor
        {
            get
            {
                var colorStr = StringTable.GetString(6682);
                // The second table string is chosen only above 90 percent used, so exactly 90
                // keeps the default.
                if (SizeInfo > 90)
                {
                    colorStr = StringTable.GetString(6700);
                }
                return colorStr;
            }
        }

        /// <summary>
        /// Selected raises no notification of its own and is not refreshed by
        /// NotifyDisplayedProperties.
        /// </summary>
        public bool Selected
        {
            get
            {
                return selected;
            }

            set
            {
                selected = value;
            }
        }

        /// <summary>
        /// Refreshes four displayed properties. SizeInfo and Selected are not included, although
        /// SizeColor, which is refreshed, depends on SizeInfo.
        /// </summary>
        public void NotifyDisplayedProperties()
        {
            NotifyExpressionChanged<string>(() => Name);
            NotifyExpressionChanged<string>(() => FullName);
            NotifyExpressionChanged<string>(() => FullSize);
            NotifyExpressionChanged<string>(() => SizeColor);
        }
    }
}
