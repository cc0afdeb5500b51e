using System;
using System.Windows.Forms;
using Keysight.STF.Type;

namespace Keysight.STF.Device
{
    public class DeviceManager : IDevice
    {
        /// <summary>
        /// Holds all I/O for this manager. It can be reassigned through the connection form.
        /// </summary>
        private VisaCOM m_VisaCOMIO;
        public DeviceManager()
        {
            m_VisaCOMIO = new VisaCOM(new VisaCOMDevice());
        }

        public DeviceManager(DeviceSeries.Scope series, string minimumRevision)
        {
            m_VisaCOMIO = new VisaCOM(new VisaCOMDevice());
            // Registers the revision floor at construction, so it applies to the first connection.
            m_VisaCOMIO.AddMinimumFirmwareRevision(series, minimumRevision);
        }

        /// <summary>
        /// Connect to device based on GUI selection
        /// </summary>
        private void ConnectDevice(ILicense licenseInterface)
        {
            // The form takes the field by reference, so a VisaCOM instance it assigns replaces the
            // one this manager uses for all later calls.
            ConnectionForm connForm = new ConnectionForm(ref m_VisaCOMIO);
            connForm.License = licenseInterface;
            // ShowDialog blocks until the user closes the form, so this must run on a UI thread.
            connForm.ShowDialog();
            connForm.Dispose();
        }

        /// <summary>
        /// Terminate device manager.
        /// </summary>
        public void TerminateManager()
        {
            DisconnectDevice();
        }

        /// <summary>
        /// Brings up connection form to connect to instrument.
        /// </summary>
        public void OpenConnectionForm()
        {
            // Passing null opens the form with no license control.
            ConnectDevice(null);
        }

        /// <summary>
        /// Brings up connection form to connect to instrument with license control.
        /// </summary>
        public void OpenConnectionForm(ILicense licenseInterface)
        {
            ConnectDevice(licenseInterface);
        }

        /// <summary>
        /// Verifies the VISA address and attempts to connect to instrument.
        /// </summary>
        /// <param name="visaAddress">Visa Address of instrument.</param>
        /// <param name="timeout">Timeout value.</param>
        public bool MakeNewConnection(string visaAddress, int timeout)
        {
            // Address and timeout are set before Connect because Connect reads both. They stay set
            // even when Connect returns false.
            m_VisaCOMIO.Device.FormattedAddress = visaAddress;
            m_VisaCOMIO.Timeout = timeout;
            return m_VisaCOMIO.Connect();
        }

        /// <summary>
        /// Sets the connection timeout value.
        /// </summary>
        /// <param name="timeout">Timeout value.</param>
        public void SetConnectionTimeout(int timeout)
        {
            // Takes effect on the next I/O call. It does not reconnect.
            m_VisaCOMIO.Timeout = timeout;
        }

        /// <summary>
        /// Performs query to instrument and returns the string value.
        /// </summary>
        /// <param name="query">Any string query that will return some result.</param>
        /// <returns>Query string return result.</returns>
        public string SendQuery(string query)
        {
            return m_VisaCOMIO.Query(query);
        }

        /// <summary>
        /// Send Command to instrument.
        /// </summary>
        /// <param name="command">Valid string command to send to instrument.</param>
        public void SendCommand(string command)
        {
            m_VisaCOMIO.Output(command);
        }

        /// <summary>
        /// Disconnect from instrument.
        /// </summary>
        public void DisconnectDevice()
        {
            m_VisaCOMIO.Disconnect();
        }

        /// <summary>
        /// Get connected instrument model.
        /// </summary>
        /// <returns>Instrument model.</returns>
        public string GetModelName()
        {
            return GetConnectedInstrumentInfo().Model;
        }

        /// <summary>
        /// Get waveform points for a specified channel and function.
        /// </summary>
        /// <param name="channel">Signal source channel(channel or function string). Ex: CHAN1</param>
        /// <returns>Double waveform points values.</returns>
        public double[] GetWaveformPoints(string channel)
        {
            // A points value of 0 asks for the default count.
            return GetWaveformPoints(channel, 0);
        }

        /// <summary>
        /// Get firmware revision of the connected instrument.
        /// </summary>
        /// <returns>Device firmware revision.</returns>
        public string GetFirmwareRevision()
        {
            return GetConnectedInstrumentInfo().FirmwareRevision;
        }

        /// <summary>
        /// Get waveform points for a specified channel and function.
        /// </summary>
        /// <param name="channel">Signal source channel(channel or function string). Ex: CHAN1</param>
        /// <param name="points">Waveform points limit. Use 0 for default.</param>
        /// <returns>Double waveform points values.</returns>
        public double[] GetWaveformPoints(string channel, long points)
        {
            return m_VisaCOMIO.QueryWaveform(channel, points);
        }

        public DeviceSeries.Scope GetScopeSeries(string scopeModelNumber)
        {
            return DeviceSeries.GetScopeSeries(scopeModelNumber);
        }

        /// <summary>
        /// Get visa address for the connected instrument.
        /// </summary>
        /// <returns>Connected instrument's visa address.</returns>
        public string GetVisaAddress()
        {
            return GetConnectedInstrumentInfo().VisaAddress;
        }

        /// <summary>
        /// Set minimum firmware revision required for specific scope model or serie.
        /// </summary>
        /// <param name="series">Scope series or model.</param>
        /// <param name="minimumRevision">Minimum firmware revision required.</param>
        public void SetMinFirmwareRevision(DeviceSeries.Scope series, string minimumRevision)
        {
            // Adds to the per-series minimums already held. It is called on the current VisaCOM
            // instance, so a form that replaces the instance may leave this minimum behind.
            m_VisaCOMIO.AddMinimumFirmwareRevision(series, minimumRevision);
        }

        /// <summary>
        /// Check whether manager is connected properly or not.
        /// </summary>
        /// <returns>Connection status.</returns>
        public bool IsConnected()
        {
            return m_VisaCOMIO.IsConnected;
        }

        /// <summary>
        /// Get information on the currently connected instrument.
        /// </summary>
        public DeviceInfo GetConnectedInstrumentInfo()
        {
            // Returns null when no address has been set, so GetModelName, GetFirmwareRevision and
            // GetVisaAddress throw a NullReferenceException if called before an address is
            // assigned.
            if (m_VisaCOMIO.Device != null && !String.IsNullOrEmpty(m_VisaCOMIO.Device.FormattedAddress))
            {
                string model = m_VisaCOMIO.Device.ModelName;
                string serial = m_VisaCOMIO.Device.SerialNumber;
                string firmware = m_VisaCOMIO.Device.FirmwareRevision;
                string address = m_VisaCOMIO.Device.FormattedAddress;
                string type;
                // Only the first three characters pick the interface type, so an address shorter
                // than three characters throws here. Matching is case-sensitive, so a lowercase
                // "tcpip0::..." address is reported as "unknown".
                switch (address.Substring(0, 3))
                {
                    case "TCP":
                        type = "tcpip";
                        break;

                    case "USB":
                        type = "usb";
                        break;

                    case "ASR":
                        type = "asrl";
                        break;

                    case "GPI":
                        type = "gpib";
                        break;

                    default:
                        type = "unknown";
                        break;
                }
                // License is always set to COMPLETE for the connected instrument, whatever license
                // the form was given.
                return new DeviceInfo(model, serial, address, type, firmware,
                    DeviceInfo.DeviceInfoLicense.COMPLETE);
            }
            return null;
        }

        /// <summary>
        /// Scan VISA resources to find STF supported VISA Addresses.
        /// </summary>
        /// <param name="licenseInterface">STF License instance.</param>
        /// <returns>Array of device information.</returns>
        public DeviceInfo[] GetScannedInstrumentInfo(ILicense licenseInterface)
        {
            // The form takes the field by reference, so scanning may also replace the VisaCOM
            // instance this manager holds.
            ConnectionForm connForm = new ConnectionForm(ref m_VisaCOMIO);
            DeviceInfo[] deviceInfo = null;
            try
            {
                connForm.License = licenseInterface;
                deviceInfo = connForm.GetScannedDevice();
            }
            finally
            {
                // The form is only used to scan and is never shown, so it is disposed here to
                // release its window handle, also when the scan throws.
                connForm.Dispose();
                connForm = null;
            }

            return deviceInfo;
        }
    }
}
