using System;
using System.Runtime.CompilerServices;
using LicenseCore;

namespace LicenseModels
{
    /// <summary>
    /// A trial licence (mode 1). Its window is the one its creator gives; LicenseGuard checks it
    /// against GetCurrentTime.
    /// </summary>
    public class TrialLicense : LicenseBase
    {
        private readonly DateTime startDate;

        private readonly DateTime endDate;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TrialLicense(DateTime start, DateTime end)
        {
            SetMode(1);
            startDate = start;
            endDate = end;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime GetStartDate()
        {
            return startDate;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime GetEndDate()
        {
            return endDate;
        }
    }
}
