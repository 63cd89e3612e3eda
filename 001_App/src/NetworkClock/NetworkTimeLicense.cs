/*
 * Supplies license time from a network clock, and that time feeds the date checks in LicenseGuard.
 * Each successful read is saved as Unix seconds. When the network is unavailable, the later of the
 * saved time and the local clock is used.
 */
using System;
using System.Runtime.CompilerServices;
using DateTimeExtensions;
using LicenseCore;
using NetworkTime;
using Storage3;
using Strings2;

namespace NetworkClock
{
    public class NetworkTimeLicense : LicenseBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NetworkTimeLicense()
        {
            SetOffline(false);
            SetUserName(string.Format(StringTable.GetString(3234), StringTable.GetString(3672), StringTable.GetString(3702)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal override DateTime GetCurrentTime()
        {
            DateTime result;
            if (NetworkTimeProvider.TryGetNetworkTime(out result))
            {
                DriveFileCopier.SetStoredTimestamp(UnixTimeExtensions.ToUnixSeconds(result).ToString());
            }
            else
            {
                // The saved time is read before `result` is examined; when the failed call left it
                // at its default value, the local clock is used instead.
                DateTime dt = DriveFileCopier.GetStoredTimestamp();
                if (result == default(DateTime))
                {
                    result = DateTime.Now;
                }
                // Taking the later value keeps time from moving back: with 12:00 saved and the
                // local clock at 10:00, the result is 12:00.
                result = ((dt > result) ? dt : result);
            }
            return result;
        }
    }
}
