// Stand-in for the licence server's check-out, which cannot be had here. It always refuses: no
// directory, feature, file or setting makes it grant a licence. It is compiled into
// Keysight.STF.License (006) as the missing part of the partial LicenseManager class.
using System.Runtime.InteropServices;

namespace Keysight.STF.License
{
    public partial class LicenseManager
    {
        [return: MarshalAs(UnmanagedType.U1)]
        private bool CheckOutLicense(string directory, string feature)
        {
            return false;
        }
    }
}
