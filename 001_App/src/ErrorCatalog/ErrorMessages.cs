/*
 * Maps result codes to display text and tests whether a numeric code falls in the valid-edition
 * range. The static constructor fills a shared dictionary once, before first use. GetMessage reads
 * that dictionary, and IsCurrentLicenseValid applies the range test to the edition of
 * LicenseGuard.Current.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LicenseGate;
using Results;
using Strings2;

namespace ErrorCatalog
{
    public class ErrorMessages
    {
        private static Dictionary<ResultCode, string> messages;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ErrorMessages()
        {
            messages = new Dictionary<ResultCode, string>();
            messages.Add(ResultCode.Invalid, StringTable.GetString(3584));
            messages.Add(ResultCode.UserMismatch, StringTable.GetString(3598));
            messages.Add(ResultCode.KeyMismatch, StringTable.GetString(3610));
            messages.Add(ResultCode.MachineMismatch, StringTable.GetString(3622));
            messages.Add(ResultCode.Expired, StringTable.GetString(3634));
            messages.Add(ResultCode.TrialExpired, StringTable.GetString(3646));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetMessage(int code)
        {
            int num = 6;
            // A code from 1 to 6 is cast and looked up, and a cast value missing from the six keys
            // makes the indexer throw KeyNotFoundException. Zero, negative numbers and numbers
            // above 6 get the fallback text.
            if (code <= num && code > 0)
            {
                ResultCode key = (ResultCode)code;
                return messages[key];
            }
            return StringTable.GetString(3660);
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
            // Only 4, 5 and 6 pass; for example, 3 fails the `code < 4` test and 7 fails the upper
            // bound.
            return code <= num && code > 0 && !(code < 4);
        }
    }
}
