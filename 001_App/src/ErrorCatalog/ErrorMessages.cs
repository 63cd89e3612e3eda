using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LicenseErrors;
using LicenseGate;
using Strings2;

namespace ErrorCatalog
{
    public class ErrorMessages
    {
        private static Dictionary<LicenseErrorCode, string> messages;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ErrorMessages()
        {
            messages = new Dictionary<LicenseErrorCode, string>();
            messages.Add(LicenseErrorCode.InvalidKey, StringTable.Get(3584));
            messages.Add(LicenseErrorCode.UserMismatch, StringTable.Get(3598));
            messages.Add(LicenseErrorCode.KeyMismatch, StringTable.Get(3610));
            messages.Add(LicenseErrorCode.MachineMismatch, StringTable.Get(3622));
            messages.Add(LicenseErrorCode.Expired, StringTable.Get(3634));
            messages.Add(LicenseErrorCode.TrialExpired, StringTable.Get(3646));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMessage(int code)
        {
            int num = 6;
            if (code <= num && code > 0)
            {
                LicenseErrorCode key = (LicenseErrorCode)code;
                return messages[key];
            }
            return StringTable.Get(3660);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCurrentLicenseValid()
        {
            return IsValidStatus(LicenseGuard.Current.GetEdition());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsValidStatus(int code)
        {
            int num = 6;
            return code <= num && code > 0 && !(code < 4);
        }
    }
}
