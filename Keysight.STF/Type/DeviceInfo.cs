/*
 * Holds fixed identity data for an instrument: model, serial number, VISA address, firmware
 * revision, license kind and an interface name. The constructor sets every value and read-only
 * properties expose them. Only the interface text is changed on the way in, where it is mapped to
 * one of five labels: LAN, GPIB, USB, SERIAL or UNKNOWN.
 */
using System;

namespace Keysight.STF.Type
{
    public class DeviceInfo
    {
        /// <summary>
        /// Each license kind has an explicit int value, so its number stays fixed when the enum is
        /// stored or cast; None (3) is the field's default.
        /// </summary>
        public enum DeviceInfoLicense : int { DeviceLocked = 0, PCLocked = 1, Both = 2, None = 3, Floating = 4, COMPLETE = 5 }

        private const string INTERFACE_LAN = "LAN";
        private const string INTERFACE_GPIB = "GPIB";
        private const string INTERFACE_USB = "USB";
        private const string INTERFACE_ASRL = "SERIAL";
        private const string INTERFACE_UNKNOWN = "UNKNOWN";

        private string m_ModelName;
        private string m_SerialNo;
        private string m_VisaAddress;
        private string m_InterfaceType;
        private string m_FirmwareRevision;
        private DeviceInfoLicense m_LicenseType = DeviceInfoLicense.None;

        public DeviceInfo(string modelName, string serialNo, string visaAddress, string interfaceType, string firmwareVersion, DeviceInfoLicense licenseType)
        {
            m_ModelName = modelName;
            m_SerialNo = serialNo;
            m_VisaAddress = visaAddress;
            m_FirmwareRevision = firmwareVersion;
            m_LicenseType = licenseType;
            
            // Null or empty input becomes UNKNOWN here. Whitespace-only text goes to the else
            // branch, trims to empty and also ends as UNKNOWN through default.
            if (string.IsNullOrEmpty(interfaceType))
            {
                m_InterfaceType = INTERFACE_UNKNOWN;
            }
            else
            {
                // Upper-casing and trimming first lets inputs such as " tcpip " or "Gpib" match
                // the cases below.
                interfaceType = interfaceType.ToUpper().Trim();
                switch (interfaceType)
                {
                    // The VISA resource prefix "TCPIP" and the label "LAN" both map to LAN.
                    case "TCPIP":
                    case INTERFACE_LAN:
                        m_InterfaceType = INTERFACE_LAN;
                        break;
                    case INTERFACE_GPIB:
                        m_InterfaceType = INTERFACE_GPIB;
                        break;
                    case INTERFACE_USB:
                        m_InterfaceType = INTERFACE_USB;
                        break;
                    // "ASRL" and "SERIAL" both map to SERIAL.
                    case "ASRL":
                    case INTERFACE_ASRL:
                        m_InterfaceType = INTERFACE_ASRL;
                        break;
                    // Any other text, for example "PXI", is stored as UNKNOWN rather than kept as
                    // given.
                    default:
                        m_InterfaceType = INTERFACE_UNKNOWN;
                        break;
                }
            }
        }

        public string Model { get { return m_ModelName; } }
        public string SerialNo { get { return m_SerialNo; } }
        public string VisaAddress { get { return m_VisaAddress; } }
        public string Interface { get { return m_InterfaceType; } }
        public string FirmwareRevision { get { return m_FirmwareRevision; } }
        public DeviceInfoLicense LicenseType { get { return m_LicenseType; } }
    }
}
