using System;
using System.IO;
using AppStorage;
using DateTimeExtensions;
using ErrorCatalog;
using LicenseCore;
using LicenseGate;
using LicenseModels;
using NetworkClock;
using Results;
using Storage2;
using Storage3;
using Strings2;
using Xunit;

namespace CommonUtil.Tests
{
    public class LicenseTests
    {
        // Reaches the protected clock of the network-time licence.
        private class Clock : NetworkTimeLicense
        {
            public DateTime Now() { return GetCurrentTime(); }
        }

        [Theory]
        [InlineData(-1, 1)]
        [InlineData(-3, -1)]
        [InlineData(1, 3)]
        public void TrialIsValidOnlyInsideItsWindow(int startDays, int endDays)
        {
            bool inside = startDays < 0 && endDays > 0;
            string name = StringTable.GetString(3540);
            DriveFileCopier.StoreValue(name, "kept", true);
            LicenseBase before = LicenseGuard.Current;
            var trial = new TrialLicense(DateTime.Now.AddDays(startDays), DateTime.Now.AddDays(endDays));
            try
            {
                LicenseGuard.Validate(trial);

                Assert.Same(trial, LicenseGuard.Current);
                Assert.Equal(inside, trial.IsValid());
                Assert.Equal(inside ? ResultCode.None : ResultCode.Invalid, trial.GetStatus());
                Assert.Equal(ErrorMessages.GetMessage((int)(inside ? ResultCode.None : ResultCode.Expired)), trial.ErrorMessage);
                Assert.Equal(inside ? "kept" : "", StorageGateway.Load<string>(Path.Combine(AppPaths.DataFolder, name), true));
                Assert.False(ErrorMessages.IsCurrentLicenseValid());
            }
            finally
            {
                LicenseGuard.Current = before;
                File.Delete(Path.Combine(AppPaths.DataFolder, name));
            }
        }

        [Theory]
        [InlineData(null, typeof(NullReferenceException))]
        [InlineData("not a key", typeof(FormatException))]
        [InlineData("AAAAAAAAAAAAAAAAAAAAAA==", typeof(System.Security.Cryptography.CryptographicException))]
        public void KeyLicenceWithBadKeyIsRefusedByException(string key, Type error)
        {
            LicenseBase before = LicenseGuard.Current;
            var license = new LicenseBase { AppKey = key };
            try
            {
                Assert.IsType(error, Record.Exception(() => LicenseGuard.Validate(license)));
                Assert.Same(license, LicenseGuard.Current);
                Assert.False(license.IsValid());
                Assert.Equal(ResultCode.None, license.GetStatus());
                Assert.False(ErrorMessages.IsCurrentLicenseValid());
            }
            finally
            {
                LicenseGuard.Current = before;
            }
        }

        [Theory]
        [InlineData(1, 3584)]
        [InlineData(2, 3598)]
        [InlineData(3, 3610)]
        [InlineData(4, 3622)]
        [InlineData(5, 3634)]
        [InlineData(6, 3646)]
        [InlineData(0, 3660)]
        [InlineData(7, 3660)]
        public void EachCodeHasItsMessage(int code, int id)
        {
            Assert.Equal(StringTable.GetString(id), ErrorMessages.GetMessage(code));
        }

        [Theory]
        [InlineData(10)]
        [InlineData(-10)]
        [InlineData(null)]
        public void OfflineClockNeverGoesBeforeStoredTime(int? days)
        {
            string file = Path.Combine(AppPaths.DataFolder, "NetworkTimestamp");
            DateTime stored = DateTime.Today.AddDays(days ?? 0);
            if (days != null)
            {
                DriveFileCopier.SetStoredTimestamp(stored.ToUnixSeconds().ToString());
            }
            try
            {
                DateTime before = DateTime.Now;
                DateTime now = new Clock().Now();
                if (days > 0)
                    Assert.Equal(stored, now);
                else
                    Assert.InRange(now, before, DateTime.Now);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
