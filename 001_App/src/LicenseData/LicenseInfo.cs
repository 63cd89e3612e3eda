using System;

namespace LicenseData
{
    /// <summary>
    /// The fields of one licence record: read from a key by LicenseBase.ParseLicenseData, or
    /// built for this user and machine by CreateLicenseData. SetNotes and GetSignature are the
    /// same field.
    /// </summary>
    public class LicenseInfo
    {
        private string customerName;
        private DateTime issueDate;
        private DateTime expiryDate;
        private int seats;
        private string key;
        private string productName;
        private string code;
        private string signature;

        public string GetCustomerName() { return customerName; }
        public void SetCustomerName(string value) { customerName = value; }
        public DateTime GetIssueDate() { return issueDate; }
        public void SetIssueDate(DateTime value) { issueDate = value; }
        public DateTime GetExpiryDate() { return expiryDate; }
        public void SetExpiryDate(DateTime value) { expiryDate = value; }
        public int GetSeats() { return seats; }
        public void SetSeats(int value) { seats = value; }
        public string GetKey() { return key; }
        public void SetKey(string value) { key = value; }
        public string GetProductName() { return productName; }
        public void SetProductName(string value) { productName = value; }
        public string GetCode() { return code; }
        public void SetCode(string value) { code = value; }
        public string GetSignature() { return signature; }
        public void SetNotes(string value) { signature = value; }
    }
}
