/*
 * Holds the state of one license check: the key text, the user identity and the flags and results
 * that LicenseGuard writes while validating. The getters and setters are plain accessors over
 * private fields, and most setters are internal so that validation code in the assembly sets the
 * outcome. ParseLicenseData turns the encrypted AppKey into a LicenseInfo, and CreateLicenseData
 * builds the local values that LicenseGuard compares against it. GetCurrentTime is virtual so that
 * subclasses can supply the clock used for date checks.
 */
using System;
using System.Runtime.CompilerServices;
using Encryption;
using Hardware;
using LicenseData;
using Results;
using Strings2;

namespace LicenseCore
{
    public class LicenseBase
    {
        /// <summary>
        /// LicenseGuard sets this to the trial end date or to the key's expiry date, not to the
        /// moment of checking.
        /// </summary>
        private DateTime lastCheck;

        /// <summary>
        /// Holds the seat count parsed from the key after a successful key check, and
        /// ErrorMessages.IsCurrentLicenseValid reads it as an edition code.
        /// </summary>
        private int edition;

        /// <summary>
        /// LicenseGuard.Validate uses this as the key into the status message table and overwrites
        /// it with Invalid when the check fails.
        /// </summary>
        private ResultCode status;

        private string errorMessage;

        /// <summary>
        /// Set to true only by a successful trial or key check; nothing here resets it to false.
        /// </summary>
        private bool isValid;

        private string detail;

        private string signature;

        private string appKey;

        private string keyUser;

        private string userName;

        /// <summary>
        /// The shown code stores unlocked, offline and trialAllowed but never reads them.
        /// </summary>
        private bool unlocked;

        private bool offline;

        /// <summary>
        /// In LicenseGuard.Validate a value of 1 selects the trial-date path, and any other value
        /// selects key parsing and comparison.
        /// </summary>
        private int mode;

        private bool registered;

        private bool syncRequired;

        private bool trialAllowed;

        private bool loaded;

        /// <summary>
        /// Starts the detail text from a fixed table string, which a successful key check later
        /// replaces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LicenseBase()
        {
            SetDetail(StringTable.GetString(3506));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public DateTime GetLastCheck()
        {
            return lastCheck;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        internal void SetLastCheck(DateTime value)
        {
            lastCheck = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public int GetEdition()
        {
            return edition;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        internal void SetEdition(int value)
        {
            edition = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public ResultCode GetStatus()
        {
            return status;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        internal void SetStatus(ResultCode value)
        {
            status = value;
        }

        public string ErrorMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return errorMessage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                errorMessage = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public bool IsValid()
        {
            return isValid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        internal void SetValid(bool value)
        {
            isValid = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public string GetDetail()
        {
            return detail;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        internal void SetDetail(string value)
        {
            detail = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public string GetSignature()
        {
            return signature;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public void SetSignature(string value)
        {
            signature = value;
        }

        /// <summary>
        /// Holds the encrypted license text that ParseLicenseData decrypts; a null value makes the
        /// ToString call throw NullReferenceException.
        /// </summary>
        public string AppKey
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return appKey;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                appKey = value;
            }
        }

        /// <summary>
        /// Holds the key the user entered, which CreateLicenseData puts in the Key slot for
        /// comparison with field 4 of the decrypted AppKey.
        /// </summary>
        public string KeyUser
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return keyUser;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                keyUser = value;
            }
        }

        /// <summary>
        /// CreateLicenseData compares this value as the customer name against field 0 of the
        /// decrypted AppKey.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public string GetUserName()
        {
            return userName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public void SetUserName(string value)
        {
            userName = value;
        }

        /// <summary>
        /// Returns the local clock by default; trial and key date windows are checked against this
        /// value, so overrides change which moment counts as now.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal virtual DateTime GetCurrentTime()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Reports the stored flag only and runs no validation itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool CheckIsValid()
        {
            return IsValid();
        }

        /// <summary>
        /// Decrypts AppKey and splits it on ';' into at least eight positional fields, ignoring any
        /// fields after the eighth. For example, "n;d1;d2;5;k;p;c;x" becomes customer n, issue date
        /// d1, expiry date d2, seats 5, key k, product p, code c and notes x.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal LicenseInfo ParseLicenseData()
        {
            string[] array = StringEncryptor.Decrypt(AppKey.ToString()).Split(new char[] { ';' });
            // Fewer than eight fields raise a plain Exception, and LicenseGuard.ValidateKey does
            // not catch it.
            if (array == null || array.Length < 8)
            {
                throw new Exception(StringTable.GetString(3518));
            }
            LicenseInfo licenseInfo = new LicenseInfo();
            licenseInfo.SetCustomerName(array[0]);
            // Convert.ToDateTime and Convert.ToInt32 parse using the current culture and throw
            // FormatException on malformed text.
            licenseInfo.SetIssueDate(Convert.ToDateTime(array[1]));
            licenseInfo.SetExpiryDate(Convert.ToDateTime(array[2]));
            licenseInfo.SetSeats(Convert.ToInt32(array[3]));
            // Fields 4, 5 and 6 are trimmed, while the customer name and notes keep any
            // surrounding spaces, which then take part in the exact comparison.
            licenseInfo.SetKey(array[4].Trim());
            licenseInfo.SetProductName(array[5].Trim());
            licenseInfo.SetCode(array[6].Trim());
            licenseInfo.SetNotes(array[7]);
            return licenseInfo;
        }

        /// <summary>
        /// Builds the local side of the comparison from three values: the machine key in
        /// ProductName, KeyUser in Key and the user name in CustomerName. These match the slots
        /// filled from fields 5, 4 and 0 of the parsed key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal LicenseInfo CreateLicenseData()
        {
            LicenseInfo licenseInfo = new LicenseInfo();
            licenseInfo.SetProductName(MachineKey.GetKey());
            licenseInfo.SetKey(KeyUser);
            licenseInfo.SetCustomerName(GetUserName());
            return licenseInfo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        protected internal bool IsUnlocked()
        {
            return unlocked;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        protected internal void SetUnlocked(bool value)
        {
            unlocked = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        protected internal bool IsOffline()
        {
            return offline;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        protected internal void SetOffline(bool value)
        {
            offline = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        protected internal virtual int GetMode()
        {
            return mode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        protected internal virtual void SetMode(int value)
        {
            mode = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public bool IsRegistered()
        {
            return registered;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public void SetRegistered(bool value)
        {
            registered = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        protected internal virtual bool IsSyncRequired()
        {
            return syncRequired;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        protected internal virtual void SetSyncRequired(bool value)
        {
            syncRequired = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public bool IsTrialAllowed()
        {
            return trialAllowed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public void SetTrialAllowed(bool value)
        {
            trialAllowed = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public bool IsLoaded()
        {
            return loaded;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public void SetLoaded(bool value)
        {
            loaded = value;
        }
    }
}
