/*
 * Holds a license feature name and a license directory, plus four independent lock flags for PC
 * and scope variants. Callers set the feature and directory through the constructor or through
 * SetFeature and SetAppDirectory. CheckLocalLicense then passes them to the two-argument
 * CheckOutLicense overload, while CheckRemoteLicense matches the stored feature against a
 * comma-separated option list. The lock flags start false and are only written and read through
 * their setter and getter pairs in this file. Boolean results and parameters marshal as one-byte
 * values for interop callers.
 */
using Keysight.STF.Type;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Keysight.STF.License
{
    public partial class LicenseManager : ILicense
    {
        /// <summary>
        /// Uses the stored directory and feature, so the constructor, SetAppDirectory or SetFeature
        /// must have set them first.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool CheckOutLicense()
        {
            bool result = CheckOutLicense(this.m_LicenseDir, this.m_Feature);
            return result;
        }

        /// <summary>
        /// Grants the license when any comma-separated token in option names the stored feature,
        /// names it with a "(d)" suffix, or is "All". A null option throws on Split.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool CheckOutRemoteLicense(string option)
        {
            string[] array = null;
            bool result = false;
            array = option.Split(new char[]
            {
                ','
            });
            // The loop never stops early, and no token sets result back to false, so one match
            // anywhere is enough.
            for (int i = 0; i < array.Length; i++)
            {
                bool flag = array[i] == this.m_Feature;
                if (flag)
                {
                    result = true;
                }
                else
                {
                    // Example: with feature "Scope", the option "Base,Scope(d)" matches on its
                    // second token. Matching is exact and case-sensitive with no trimming, so
                    // "Base, Scope" fails because of the leading space.
                    bool flag2 = array[i] == this.m_Feature + "(d)";
                    if (flag2)
                    {
                        result = true;
                    }
                    else
                    {
                        bool flag3 = array[i] == "All";
                        if (flag3)
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
        }

        private void SetLicenseFeature(string feature)
        {
            this.m_Feature = feature;
        }

        private void SetLicenseDirectory(string directory)
        {
            this.m_LicenseDir = directory;
        }
        /// <summary>
        /// Read by CheckOutLicense() and CheckOutRemoteLicense(); changing it changes what later
        /// checks test.
        /// </summary>
        private string m_Feature;
        private string m_LicenseDir;
        /// <summary>
        /// Each lock flag is stored on its own and is not consulted by either license check in this
        /// file.
        /// </summary>
        private bool m_InfiiniumPCLicensed;
        private bool m_PantherPCLicensed;
        private bool m_InfiiniumScopeLicensed;
        private bool m_PantherScopeLicensed;

        [return: MarshalAs(UnmanagedType.U1)]
        virtual public bool CheckLocalLicense(string feature, string directory)
        {
            // Note the swapped argument order: the public method takes feature first, but the
            // overload takes directory first. The stored fields are not changed.
            bool result = CheckOutLicense(directory, feature);
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        virtual public bool CheckLocalLicense()
        {
            bool result = CheckOutLicense();
            return result;
        }

        virtual public void SetFeature(string feature)
        {
            this.SetLicenseFeature(feature);
        }

        virtual public void SetAppDirectory(string directory)
        {
            this.SetLicenseDirectory(directory);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        virtual public bool CheckRemoteLicense(string option)
        {
            bool result = CheckOutRemoteLicense(option);
            return result;
        }

        virtual public void SetInfiniiumPCLock([MarshalAs(UnmanagedType.U1)] bool licensed)
        {
            this.m_InfiiniumPCLicensed = licensed;
        }

        virtual public void SetPantherPCLock([MarshalAs(UnmanagedType.U1)] bool licensed)
        {
            this.m_PantherPCLicensed = licensed;
        }

        virtual public void SetInfiniiumScopeLock([MarshalAs(UnmanagedType.U1)] bool licensed)
        {
            this.m_InfiiniumScopeLicensed = licensed;
        }

        virtual public void SetPantherScopeLock([MarshalAs(UnmanagedType.U1)] bool licensed)
        {
            this.m_PantherScopeLicensed = licensed;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        virtual public bool GetInfiniiumPCLock()
        {
            bool infiiniumPCLicensed = this.m_InfiiniumPCLicensed;
            return infiiniumPCLicensed;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        virtual public bool GetPantherPCLock()
        {
            bool pantherPCLicensed = this.m_PantherPCLicensed;
            return pantherPCLicensed;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        virtual public bool GetInfiniiumScopeLock()
        {
            bool infiiniumScopeLicensed = this.m_InfiiniumScopeLicensed;
            return infiiniumScopeLicensed;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        virtual public bool GetPantherScopeLock()
        {
            bool pantherScopeLicensed = this.m_PantherScopeLicensed;
            return pantherScopeLicensed;
        }

        /// <summary>
        /// No validation: null or empty values are stored as given.
        /// </summary>
        public LicenseManager(string directory, string feature)
        {
            this.m_Feature = feature;
            this.m_LicenseDir = directory;
            this.m_InfiiniumPCLicensed = false;
            this.m_PantherPCLicensed = false;
            this.m_InfiiniumScopeLicensed = false;
            this.m_PantherScopeLicensed = false;
        }

        public LicenseManager()
        {
            // Both strings hold a single NUL character rather than being null, so the string
            // operations in CheckOutRemoteLicense do not throw on a default-constructed instance.
            this.m_Feature = "\0";
            this.m_LicenseDir = "\0";
            this.m_InfiiniumPCLicensed = false;
            this.m_PantherPCLicensed = false;
            this.m_InfiiniumScopeLicensed = false;
            this.m_PantherScopeLicensed = false;
        }

        public string GetLicenseFeature()
        {
            string feature = this.m_Feature;
            return feature;
        }

        public string GetLicenseDirectory()
        {
            string license_Directory = this.m_LicenseDir;
            return license_Directory;
        }

    }
}
