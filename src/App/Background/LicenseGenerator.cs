/*
 * Derives a soft license for a lecture record from its Regno, Code and Subject, and checks the
 * record's stored SoftLicense against it.
 */
using System;
using App.CaptureCrypto;

namespace App.Background
{
    class LicenseGenerator
    {
        public static string ComputeSoftLicense(TestCentre.LectureTable p)
        {
            string stagingCode = p.Subject.ToLower();
            // Two inner Sha1Hex results (Regno+Code+lowercased Subject, and Code alone) are
            // joined, hashed again, and cut to their first 30 characters.
            return CryptoUtilities.Sha1Hex(CryptoUtilities.Sha1Hex(p.Regno + p.Code + stagingCode) + CryptoUtilities.Sha1Hex(p.Code)).Substring(0, 30);
        }

        public static bool IsSoftLicenseValid(TestCentre.LectureTable p)
        {
            // A null or empty SoftLicense fails here without any hashing.
            if (!p.IsSoftLicensed()) return false;
            return ComputeSoftLicense(p).Equals(p.SoftLicense);
        }
    }
}
