/*
 * Holds a snapshot of system details (versions, memory sizes, counts, flags, paths and
 * identifiers) as plain private fields with public accessors. Each value is stored exactly as a
 * caller passes it and returned unchanged: no setter validates, converts or compares values, and
 * no accessor computes anything from the other fields. Most fields are reached through Get/Set
 * method pairs, while Description, InstallDate, Name and VolumeSerialNumber use property syntax
 * instead. Nothing in the class fills the fields itself, so a caller must set each value before
 * reading it.
 */
using System;

namespace App.SystemInfo
{
    /// <summary>
    /// Until a setter runs, each field keeps its language default: null for strings, 0 for the
    /// numeric types, false for the flags and default(DateTime) for installDate. A reader therefore
    /// cannot tell an unset value from a real zero, false or empty result.
    /// </summary>
    public class SystemInventory
    {
        /// <summary>
        /// The two version parts are separate ushort fields, each limited to 0 to 65535. Nothing
        /// keeps them consistent with each other or with buildNumber.
        /// </summary>
        private ushort majorVersion;
        private ushort minorVersion;
        /// <summary>
        /// The memory amounts are ulong and carry no unit in the code. The class keeps no relation
        /// among totalMemory, freePhysicalMemory, totalVirtualMemory and freeVirtualMemory, so a
        /// free value larger than its total is stored as given.
        /// </summary>
        private ulong totalMemory;
        private string architecture;
        private bool isVirtual;
        /// <summary>
        /// The counts are uint, so negative values cannot be stored. A caller holding a signed int
        /// must cast first.
        /// </summary>
        private uint processorCount;
        private bool hasBattery;
        private string manufacturer;
        private string description;
        private string caption;
        private uint servicePackMajor;
        private bool isPortable;
        private string buildNumber;
        private string organization;
        private string registeredUser;
        private ulong freePhysicalMemory;
        /// <summary>
        /// DateTime is a value type, so this field holds its own copy of whatever date was
        /// assigned, including that value's Kind.
        /// </summary>
        private DateTime installDate;
        private uint maxProcesses;
        private uint diskCount;
        private uint threadCount;
        private string name;
        private ulong totalVirtualMemory;
        private string systemDirectory;
        /// <summary>
        /// A ushort holds 0 to 65535, which bounds what a locale code can be here.
        /// </summary>
        private ushort localeCode;
        private bool isDaylightSaving;
        private string timeZoneName;
        private string bootDevice;
        private bool isSecureBoot;
        private bool isEncrypted;
        private bool isCompressed;
        private ulong freeVirtualMemory;
        private string windowsDirectory;
        private ushort encryptionLevel;
        private bool hasPowerSupply;
        private bool isPrimary;
        private string serialNumber;
        private string countryCode;
        private bool isReadOnly;
        private string systemDrive;
        private string volumeSerialNumber;

        public ushort GetMajorVersion()
        {
            return majorVersion;
        }

        /// <summary>
        /// An int argument needs an explicit cast to reach this parameter. In an unchecked context,
        /// (ushort)70000 wraps to 70000 - 65536 = 4464 and is stored without any error.
        /// </summary>
        public void SetMajorVersion(ushort value)
        {
            majorVersion = value;
        }

        public ushort GetMinorVersion()
        {
            return minorVersion;
        }

        public void SetMinorVersion(ushort value)
        {
            minorVersion = value;
        }

        public ulong GetTotalMemory()
        {
            return totalMemory;
        }

        public void SetTotalMemory(ulong value)
        {
            totalMemory = value;
        }

        public string GetArchitecture()
        {
            // Strings are immutable, so handing the stored reference back cannot let a caller
            // change the value held here. Only a later SetArchitecture call can change it.
            return architecture;
        }

        public void SetArchitecture(string value)
        {
            architecture = value;
        }

        public bool GetIsVirtual()
        {
            return isVirtual;
        }

        public void SetIsVirtual(bool value)
        {
            isVirtual = value;
        }

        public uint GetProcessorCount()
        {
            return processorCount;
        }

        public void SetProcessorCount(uint value)
        {
            processorCount = value;
        }

        public bool GetHasBattery()
        {
            return hasBattery;
        }

        public void SetHasBattery(bool value)
        {
            hasBattery = value;
        }

        public string GetManufacturer()
        {
            return manufacturer;
        }

        public void SetManufacturer(string value)
        {
            manufacturer = value;
        }

        /// <summary>
        /// A property rather than a method pair, so callers write inventory.Description. The getter
        /// and setter still just read and write the field with no checks.
        /// </summary>
        public string Description { get { return description; } set { description = value; } }

        public string GetCaption()
        {
            return caption;
        }

        public void SetCaption(string value)
        {
            caption = value;
        }

        public uint GetServicePackMajor()
        {
            return servicePackMajor;
        }

        public void SetServicePackMajor(uint value)
        {
            servicePackMajor = value;
        }

        public bool GetIsPortable()
        {
            return isPortable;
        }

        public void SetIsPortable(bool value)
        {
            isPortable = value;
        }

        public string GetBuildNumber()
        {
            return buildNumber;
        }

        public void SetBuildNumber(string value)
        {
            buildNumber = value;
        }

        public string GetOrganization()
        {
            return organization;
        }

        public void SetOrganization(string value)
        {
            organization = value;
        }

        public string GetRegisteredUser()
        {
            return registeredUser;
        }

        public void SetRegisteredUser(string value)
        {
            registeredUser = value;
        }

        public ulong GetFreePhysicalMemory()
        {
            return freePhysicalMemory;
        }

        public void SetFreePhysicalMemory(ulong value)
        {
            // The value is stored without being compared with totalMemory, so any order of
            // SetTotalMemory and SetFreePhysicalMemory calls gives the same final state.
            freePhysicalMemory = value;
        }

        /// <summary>
        /// Reading this property before any assignment returns DateTime.MinValue, the default for
        /// the struct. Callers that need to spot an unset install date have to test for that value.
        /// </summary>
        public DateTime InstallDate { get { return installDate; } set { installDate = value; } }

        public uint GetMaxProcesses()
        {
            return maxProcesses;
        }

        public void SetMaxProcesses(uint value)
        {
            maxProcesses = value;
        }

        public uint GetDiskCount()
        {
            return diskCount;
        }

        public void SetDiskCount(uint value)
        {
            diskCount = value;
        }

        public uint GetThreadCount()
        {
            return threadCount;
        }

        public void SetThreadCount(uint value)
        {
            threadCount = value;
        }

        /// <summary>
        /// Exposed as a property like Description; assigning null is accepted and simply stored.
        /// </summary>
        public string Name { get { return name; } set { name = value; } }

        public ulong GetTotalVirtualMemory()
        {
            return totalVirtualMemory;
        }

        public void SetTotalVirtualMemory(ulong value)
        {
            totalVirtualMemory = value;
        }

        public string GetSystemDirectory()
        {
            return systemDirectory;
        }

        public void SetSystemDirectory(string value)
        {
            systemDirectory = value;
        }

        public ushort GetLocaleCode()
        {
            return localeCode;
        }

        public void SetLocaleCode(ushort value)
        {
            // Same ushort bound as the version fields: a caller casting an int code above 65535
            // gets the wrapped remainder, not an exception, unless the cast runs in a checked
            // context.
            localeCode = value;
        }

        public bool GetIsDaylightSaving()
        {
            return isDaylightSaving;
        }

        public void SetIsDaylightSaving(bool value)
        {
            isDaylightSaving = value;
        }

        public string GetTimeZoneName()
        {
            return timeZoneName;
        }

        public void SetTimeZoneName(string value)
        {
            timeZoneName = value;
        }

        public string GetBootDevice()
        {
            return bootDevice;
        }

        public void SetBootDevice(string value)
        {
            bootDevice = value;
        }

        public bool GetIsSecureBoot()
        {
            return isSecureBoot;
        }

        public void SetIsSecureBoot(bool value)
        {
            isSecureBoot = value;
        }

        public bool GetIsEncrypted()
        {
            return isEncrypted;
        }

        public void SetIsEncrypted(bool value)
        {
            isEncrypted = value;
        }

        public bool GetIsCompressed()
        {
            return isCompressed;
        }

        public void SetIsCompressed(bool value)
        {
            isCompressed = value;
        }

        public ulong GetFreeVirtualMemory()
        {
            return freeVirtualMemory;
        }

        public void SetFreeVirtualMemory(ulong value)
        {
            freeVirtualMemory = value;
        }

        public string GetWindowsDirectory()
        {
            return windowsDirectory;
        }

        public void SetWindowsDirectory(string value)
        {
            windowsDirectory = value;
        }

        public ushort GetEncryptionLevel()
        {
            return encryptionLevel;
        }

        /// <summary>
        /// The level is kept as a raw ushort, and the class attaches no meaning to any particular
        /// number. isEncrypted is a separate flag, and nothing links the two fields, so they can
        /// disagree.
        /// </summary>
        public void SetEncryptionLevel(ushort value)
        {
            encryptionLevel = value;
        }

        public bool GetHasPowerSupply()
        {
            return hasPowerSupply;
        }

        public void SetHasPowerSupply(bool value)
        {
            hasPowerSupply = value;
        }

        public bool GetIsPrimary()
        {
            return isPrimary;
        }

        public void SetIsPrimary(bool value)
        {
            isPrimary = value;
        }

        public string GetSerialNumber()
        {
            return serialNumber;
        }

        public void SetSerialNumber(string value)
        {
            serialNumber = value;
        }

        public string GetCountryCode()
        {
            return countryCode;
        }

        public void SetCountryCode(string value)
        {
            countryCode = value;
        }

        public bool GetIsReadOnly()
        {
            return isReadOnly;
        }

        public void SetIsReadOnly(bool value)
        {
            isReadOnly = value;
        }

        public string GetSystemDrive()
        {
            return systemDrive;
        }

        public void SetSystemDrive(string value)
        {
            systemDrive = value;
        }

        /// <summary>
        /// The last value is again a property rather than a method pair. It stores its string as
        /// is, separate from the serialNumber field read through GetSerialNumber.
        /// </summary>
        public string VolumeSerialNumber { get { return volumeSerialNumber; } set { volumeSerialNumber = value; } }
    }
}
