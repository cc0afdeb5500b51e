using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Keysight.STF.Type;

namespace Keysight.STF.Device
{
    /// <summary>
    /// Connection dialog: lists the instruments the VISA resource manager finds, each identified by
    /// its *IDN? reply, and connects the manager's VisaCOM to the one picked or to a typed address.
    /// </summary>
    public class ConnectionForm : Form
    {
        private VisaCOM m_VisaCOM;
        private ILicense m_License;
        private DeviceInfo[] m_Devices = new DeviceInfo[0];
        private ListBox m_DeviceList;
        private TextBox m_AddressBox;
        private Label m_StatusLabel;

        public ConnectionForm(ref VisaCOM visaCOM)
        {
            m_VisaCOM = visaCOM;

            Text = "Connect to Instrument";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(460, 300);

            Label listLabel = new Label { Text = "Instruments found:", Location = new Point(12, 12), AutoSize = true };
            m_DeviceList = new ListBox { Name = "DeviceList", Location = new Point(12, 32), Size = new Size(436, 134) };
            m_DeviceList.SelectedIndexChanged += new EventHandler(DeviceList_SelectedIndexChanged);
            Button scanButton = new Button { Name = "Scan", Text = "Scan", Location = new Point(12, 172), Size = new Size(80, 26) };
            scanButton.Click += new EventHandler(ScanButton_Click);
            Label addressLabel = new Label { Text = "VISA address:", Location = new Point(12, 212), AutoSize = true };
            m_AddressBox = new TextBox { Name = "Address", Location = new Point(100, 209), Size = new Size(348, 22) };
            m_StatusLabel = new Label { Name = "Status", Location = new Point(12, 238), Size = new Size(436, 20) };
            Button connectButton = new Button { Name = "Connect", Text = "Connect", Location = new Point(282, 264), Size = new Size(80, 26) };
            connectButton.Click += new EventHandler(ConnectButton_Click);
            Button cancelButton = new Button { Name = "Cancel", Text = "Cancel", Location = new Point(368, 264), Size = new Size(80, 26), DialogResult = DialogResult.Cancel };

            Controls.AddRange(new Control[] { listLabel, m_DeviceList, scanButton, addressLabel, m_AddressBox,
                m_StatusLabel, connectButton, cancelButton });
            AcceptButton = connectButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// The license whose scope-lock check, against each instrument's *OPT? reply, gives the
        /// scanned instruments' license type; without one it is None.
        /// </summary>
        public ILicense License
        {
            set { m_License = value; }
        }

        /// <summary>
        /// Asks each resource the resource manager lists for its identity. A resource that cannot
        /// be opened or does not answer is left out; when none are listed the result is empty.
        /// </summary>
        public DeviceInfo[] GetScannedDevice()
        {
            List<DeviceInfo> devices = new List<DeviceInfo>();
            string[] addresses;
            try
            {
                addresses = m_VisaCOM.FindDevice();
            }
            catch (COMException)
            {
                return devices.ToArray();
            }
            foreach (string address in addresses)
            {
                // A session of its own, so the current connection is left as it is.
                VisaCOM probe = new VisaCOM(new VisaCOMDevice());
                probe.Device.FormattedAddress = address;
                probe.Timeout = m_VisaCOM.Timeout;
                try
                {
                    probe.Connect();
                    DeviceInfo.DeviceInfoLicense license = DeviceInfo.DeviceInfoLicense.None;
                    if (m_License != null && m_License.CheckRemoteLicense(probe.Query("*OPT?")))
                    {
                        license = DeviceInfo.DeviceInfoLicense.DeviceLocked;
                    }
                    // The interface is the address's first part less its board number, e.g. TCPIP.
                    devices.Add(new DeviceInfo(probe.Device.ModelName, probe.Device.SerialNumber, address,
                        address.Split(':')[0].TrimEnd("0123456789".ToCharArray()), probe.Device.FirmwareRevision, license));
                }
                catch (DeviceException)
                {
                }
                finally
                {
                    probe.Disconnect();
                }
            }
            return devices.ToArray();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (m_VisaCOM.IsConnected)
            {
                m_AddressBox.Text = m_VisaCOM.Device.FormattedAddress;
            }
            ScanDevices();
        }

        private void ScanDevices()
        {
            Cursor = Cursors.WaitCursor;
            m_Devices = GetScannedDevice();
            m_DeviceList.Items.Clear();
            foreach (DeviceInfo device in m_Devices)
            {
                m_DeviceList.Items.Add(device.Model + " (" + device.SerialNo + ")  " + device.VisaAddress);
            }
            m_StatusLabel.Text = m_Devices.Length + " instrument(s) found.";
            Cursor = Cursors.Default;
        }

        private void ScanButton_Click(object sender, EventArgs e)
        {
            ScanDevices();
        }

        private void DeviceList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_DeviceList.SelectedIndex >= 0)
            {
                m_AddressBox.Text = m_Devices[m_DeviceList.SelectedIndex].VisaAddress;
            }
        }

        /// <summary>
        /// Connects to the address in the box and closes; on failure the dialog stays open with
        /// the reason.
        /// </summary>
        private void ConnectButton_Click(object sender, EventArgs e)
        {
            try
            {
                m_VisaCOM.Device.FormattedAddress = m_AddressBox.Text.Trim();
                m_VisaCOM.Connect();
                DialogResult = DialogResult.OK;
            }
            catch (DeviceException ex)
            {
                m_StatusLabel.Text = ex.InnerException == null ? ex.Message : ex.Message + " (" + ex.InnerException.Message + ")";
            }
        }
    }
}
