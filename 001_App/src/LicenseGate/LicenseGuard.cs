/*
 * Validates a license and publishes the result. Validate first stores the license as Current. It
 * then takes either the trial-date path or the key path, which decrypts the stored key, compares
 * it field by field with local values and checks the date window. Afterwards it attaches a status
 * message, and on failure it saves an empty value and marks the status Invalid. Finally it puts
 * the license into SharedState.
 */
using System;
using System.Runtime.CompilerServices;
using AppState;
using ErrorCatalog;
using LicenseCore;
using LicenseData;
using LicenseModels;
using Results;
using StatusMessages;
using Storage3;
using Strings2;

namespace LicenseGate
{
    public class LicenseGuard
    {
        /// <summary>
        /// Holds a default LicenseBase until Validate replaces it;
        /// ErrorMessages.IsCurrentLicenseValid reads the edition from here.
        /// </summary>
        public static LicenseBase Current;

        static LicenseGuard()
        {
            Current = new LicenseBase();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Validate(LicenseBase license)
        {
            Current = license;
            if (license.GetMode() == 1)
            {
                ValidateTrial(license as TrialLicense);
            }
            else
            {
                ValidateKey(license);
            }
            // The message is picked before a failed license is forced to Invalid, so it reflects
            // the specific reason, such as Expired or UserMismatch.
            license.ErrorMessage = StatusMessageTable.GetMessages()[Current.GetStatus()];
            if (!license.IsValid())
            {
                DriveFileCopier.StoreValue(StringTable.GetString(3540), "", true);
                license.SetStatus(ResultCode.Invalid);
            }
            SharedState.Default.SetValue<LicenseBase>(license, StringTable.GetString(3556));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ValidateTrial(TrialLicense license)
        {
            DateTime dateTime = license.GetCurrentTime();
            license.SetLastCheck(license.GetEndDate());
            // Dates in the inclusive window from start to end are accepted. When the date is
            // outside the window, only the status changes and the valid flag keeps its prior
            // value.
            if (dateTime > license.GetEndDate() || dateTime < license.GetStartDate())
            {
                license.SetStatus(ResultCode.Expired);
                return;
            }
            license.SetValid(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ValidateKey(LicenseBase license)
        {
            LicenseInfo licenseInfo = license.ParseLicenseData();
            ResultCode result = CompareLicenseData(license.CreateLicenseData(), licenseInfo);
            license.SetStatus(result);
            // When the seat count is 4, 5 or 6 the date window is skipped; any other count must
            // fall between the issue date and the expiry date.
            if (!ErrorMessages.IsValidStatus(licenseInfo.GetSeats()))
            {
                DateTime dateTime = license.GetCurrentTime();
                if (dateTime < licenseInfo.GetIssueDate() || dateTime > licenseInfo.GetExpiryDate())
                {
                    license.SetStatus(ResultCode.Expired);
                }
            }
            // The license is marked valid and its signature, detail, edition and last-check date
            // are copied from the key only when no mismatch or expiry was recorded.
            if (license.GetStatus() == ResultCode.None)
            {
                license.SetValid(true);
                license.SetSignature(licenseInfo.GetCode());
                license.SetDetail(licenseInfo.GetSignature());
                license.SetEdition(licenseInfo.GetSeats());
                license.SetLastCheck(licenseInfo.GetExpiryDate());
            }
        }

        /// <summary>
        /// Returns the first mismatch found, in the order customer name, machine key, then key; if
        /// both the name and the key differ, the result is UserMismatch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ResultCode CompareLicenseData(LicenseInfo local, LicenseInfo stored)
        {
            ResultCode result = ResultCode.None;
            if (local.GetCustomerName() != stored.GetCustomerName())
            {
                result = ResultCode.UserMismatch;
            }
            else if (local.GetProductName() != stored.GetProductName())
            {
                result = ResultCode.MachineMismatch;
            }
            else if (local.GetKey() != stored.GetKey())
            {
                result = ResultCode.KeyMismatch;
            }
            return result;
        }
    }
}
