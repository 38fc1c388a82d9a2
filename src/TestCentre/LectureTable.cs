/*
 * Holds a student's record for one lecture: identifying codes plus License and SoftLicense
 * strings. UpdateWith copies only those two license fields from another record and restamps
 * UpdateDate.
 */
using System;
using App.CaptureCrypto;
using App.Strings;

namespace TestCentre
{
    internal class LectureTable
    {
        public int Id { get; set; } = 0;
        public string Code { get; set; } = StringTable.GetText0();
        public string Regno { get; set; } = StringTable.GetText0();
        public string ContentCode { get; set; } = StringTable.GetText0();
        public string Subject { get; set; } = StringTable.GetText0();
        public string License { get; set; } = StringTable.GetText0();
        public string SoftLicense { get; set; } = StringTable.GetText0();
        public int UpdateDate { get; set; }
        public int EntryDate { get; set; }

        public void UpdateWith(LectureTable otherTable)
        {
            License = otherTable.License;
            SoftLicense = otherTable.SoftLicense;
            // UnixNow returns a long, which is cast here to fit the int UpdateDate.
            UpdateDate = (int) TimeUtilities.UnixNow();
        }

        public bool IsLicensed()
        {
            // Checks presence only; a License's correctness is not tested here.
            return !string.IsNullOrEmpty(License);
        }

        public bool IsSoftLicensed()
        {
            return !string.IsNullOrEmpty(SoftLicense);
        }

        public string GetClassCode()
        {
            // Both parts are lowercased and joined without a separator, so Regno "AB1" and
            // ContentCode "Xy" give "ab1xy".
            return Regno.ToLower() + ContentCode.ToLower();
        }
    }
}
