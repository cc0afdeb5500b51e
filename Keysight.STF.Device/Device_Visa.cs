using System;
using System.Runtime.InteropServices;
using Keysight.STF.Type;
using System.Collections;
using Ivi.Visa.Interop;

namespace Keysight.STF.Device
{
	/// <summary>
	/// Summary description for VisaCOM.
	/// </summary>
	/// <remarks>
	/// The main device class that represent a device connected to a VISA COM
	/// </remarks>
	public class VisaCOMDevice
	{
		public string FormattedAddress
		{
			get
			{
				mUpdateFullAddress();
				return m_FullAddress;
			}
			set
			{
				// Setting replaces the template itself, so a value containing "%a" is substituted
				// again on the next read.
				FullAddress = m_FullAddress = value;
			}
		}

		private string m_SerialNo;
		/// <summary>
		/// Serial number of the device.
		/// </summary>
		public string SerialNumber
		{
			get { return m_SerialNo; }
			set { m_SerialNo = value; }
		}

		private string m_ModelName;
		/// <summary>
		/// Model name of the device
		/// </summary>
		public string ModelName
		{
			get { return m_ModelName; }
			set { m_ModelName = value; }
		}

		private string m_Address;

		private string m_FullAddress;

		private string m_FirmwareRevision;
		/// <summary>
		/// Firmware revision of the device.
		/// </summary>
		public string FirmwareRevision
		{
			get { return m_FirmwareRevision; }
			set { m_FirmwareRevision = value;}
		}

		/// <summary>
		/// Clears the serial, model and firmware revision property.
		/// </summary>
		public void ClearDeviceInfo()
		{
			m_SerialNo = m_ModelName = m_FirmwareRevision = null;
		}
		private void mUpdateFullAddress()
		{
            // FullAddress is a template in which "%a" is replaced by m_Address each time
            // FormattedAddress is read.
            m_FullAddress = FullAddress.Replace("%a", m_Address);
        }

		public string FullAddress = "{1}";
	}

	/// <summary>
	/// Using COM visa interface.
	/// </summary>
	/// <remarks>
	/// An more advanced class for communicating to connected devices via VISA COM interface. 
	/// This class should handle all the communications.
	/// </remarks>
	public class VisaCOM
	{
		private const string INSTR_IDN = "*IDN?";
		private const string FIND_RSRC = "?*INSTR";
		 
		protected int m_Timeout = 5000;
		/// <summary>
		/// Timeout in ms for the device to respond after a command
		/// </summary>
		public int Timeout
		{
			get { return m_Timeout; }
			set { 
				m_Timeout = value;
				// Before Connect the IO session is null, so the value is only stored and is passed
				// to Open when connecting.
				if(m_IODevice.IO != null)
					m_IODevice.IO.Timeout = m_Timeout;
			}
		}

		protected bool m_Connected = false;
		/// <summary>
		/// Check if connected
		/// </summary>
		public bool IsConnected
		{
			get { return m_Connected; }
		}

		protected Hashtable m_MinRevision;
		protected VisaCOMDevice m_Device;
		/// <summary>
		/// The default Visa enabled device.
		/// </summary>
		public VisaCOMDevice Device
		{
			get { return m_Device; }
			set { m_Device = value; }
		}

		protected FormattedIO488 m_IODevice = null;
		public IMessage DeviceIO
		{
			get { return m_IODevice.IO; }
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <remarks>
		/// Create the default scope and set the address to it.
		/// For EZ_Arm, we don't have a resource manager that will time out.
		/// </remarks>
		public VisaCOM(VisaCOMDevice Device)
		{
			m_IODevice = new FormattedIO488Class();
			m_MinRevision = new Hashtable();
			if (Device == null)
			{
				throw new DeviceException("Specified VISA COM Device is null");
			}
			m_Device = Device;
		}

		~VisaCOM()
		{
			try
			{
				m_IODevice.IO.Close();
			}
			catch
			{}
		}

		/// <summary>
		/// Perform the actual connection.
		/// </summary>
		public virtual bool Connect()
		{
			IResourceManager3 resMngr = new ResourceManagerClass();
			try
			{
				// Any existing session is closed first, which also clears model, serial and
				// firmware until the new *IDN? reply fills them.
				Disconnect();
				m_IODevice.IO = (IMessage)resMngr.Open(m_Device.FormattedAddress, AccessMode.NO_LOCK, Timeout,
					"Timeout = " + Timeout);
				// Details are read before m_Connected is set, so a firmware check failure leaves
				// the device unconnected.
				FillsInstrumentDetails();
				m_Connected = true;
			}
			catch (SystemException exception)
			{
				m_IODevice.IO = null;
				m_Connected = false;
				throw new DeviceException( "Unable to connect to device: " + m_Device.FormattedAddress, exception);
			}

			return m_Connected;
		}

		protected string GetSerialNumber()
		{
			string response = Query(INSTR_IDN);
			// The *IDN? reply is comma separated: model in field 1, serial in field 2, firmware in
			// field 3; a reply with fewer fields throws.
			string[] strValues = response.Split(',');

			return strValues[2].ToUpper();
		}

		protected string GetModelNumber()
		{
			string response = Query(INSTR_IDN);
			string[] strValues = response.Split(',');

			return strValues[1].ToUpper();
		}

		protected string GetFirmwareRevision()
		{
			string response = Query(INSTR_IDN);
			string[] strValues = response.Split(',');
			return strValues[3].ToUpper();
		}

		protected void FillsInstrumentDetails()
		{
			string response = Query(INSTR_IDN);
			string[] strValues = response.Split(',');
			if (CheckValidFirmware(strValues[1].ToUpper(), strValues[3].ToUpper()))
			{
				m_Device.ModelName = strValues[1].ToUpper();
				m_Device.SerialNumber = strValues[2].ToUpper();
				m_Device.FirmwareRevision = strValues[3].ToUpper();
			}
			else
			{
				throw new DeviceException("Firmware revision not supported.");
			}
		}

		protected bool CheckValidFirmware(string model, string revision)
		{
			DeviceSeries.Scope instrument = DeviceSeries.GetScopeSeries(model);

			// A series with no registered minimum is always accepted.
			if (m_MinRevision.ContainsKey(instrument))
			{
				try
				{
					// The following only work for version number of two part, and format is in #.# (i.e. 10.14)
					string[] revisionParts = revision.Split('.');
					// Only the first two dot-separated parts are compared, e.g. "10.14.2" is
					// compared as 10.14; a revision with no dot or a non-numeric part fails the
					// check.
					Version currentRev = new Version(revisionParts[0] + "." + revisionParts[1]);
					Version minimumRev = new Version(m_MinRevision[instrument].ToString());
					if (currentRev >= minimumRev)
					{
						return true;
					}
					else
					{
						return false;
					}
				}
				catch
				{
					return false;
				}
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Send out the command that does not requires any response
		/// </summary>
		/// <param name="command"></param>
		public void Output(string command)
		{
			try
			{
				m_IODevice.WriteString(command ,true);
			}
			catch ( System.Runtime.InteropServices.COMException comEx)
			{
				// For this COM error the session is reopened and the command sent once more; a
				// second failure propagates from the retry unhandled.
				if (comEx.ErrorCode == -2147221338)
				{
					m_Connected = false;
					Connect();
					m_IODevice.WriteString(command ,true);
				}
				else
				{
					Disconnect();
					throw new DeviceException("Connection has timeout. Please ensure that the instrument is connected. " 
						+ "VISA error code: " + comEx.ErrorCode);
				}
			}
			catch ( SystemException exception)
			{
				Disconnect();
				throw new DeviceException("Error sending GPIB command.", exception);
			}
		}

		/// <summary>
		/// Send the Cls command to the device
		/// </summary>
		public void Cls()
		{
			Output("*CLS");
		}

		/// <summary>
		/// Disconnect from the instrument. Smacks the buffer interface and free memory.
		/// </summary>
		public void Disconnect()
		{
			try
			{
				// When IO is null, Close throws, and the catch still resets state, so calling this
				// before Connect is harmless.
				m_IODevice.IO.Close();
				m_Connected = false;

				m_IODevice.IO = null;
				m_Device.ClearDeviceInfo();
			}
			catch (SystemException )
			{ 
				m_Connected = false;
				m_IODevice.IO = null;
				m_Device.ClearDeviceInfo();
			}
		}

		/// <summary>
		/// Read the device output after a query.
		/// </summary>
		/// <returns></returns>
		public string ReadInput()
		{
			string strRtn = null;
			try
			{
				strRtn = m_IODevice.ReadString();
				// The last character, the reply terminator, is dropped; an empty reply would make
				// Remove throw.
				strRtn = strRtn.Remove(strRtn.Length-1);
				return strRtn;
			}
			catch ( System.Runtime.InteropServices.COMException comEx)
			{
				if (comEx.ErrorCode == -2147221338)
				{
					m_Connected = false;
					Connect();
					strRtn = m_IODevice.ReadString();
					strRtn = strRtn.Remove(strRtn.Length-1);
					return strRtn;
				}
				else
				{
					Disconnect();
					throw new DeviceException("Connection has timeout. Please ensure that the instrument is connected. " 
						+ "VISA error code: " + comEx.ErrorCode);
				}
			}
			catch ( SystemException exception)
			{
				Disconnect();
				throw new DeviceException("Error reading data from device.", exception);
			}
		}

		/// <summary>
		/// Query the waveform output point by point
		/// </summary>
		/// <param name="channel">channel to be queried</param>
		/// <param name="points">Number of points to be queried</param>
		/// <returns>The waveform, WYSIWYG orientation</returns>
		public double[] QueryWaveform(string channel, long points)
		{
			double[] waveData = null;
			try
			{
				Output(":WAVeform:SOURce " + channel);
				if ( points > 0 )
				{
					Output(":WAVeform:POINts " + points);
				}

				// The buffer is sized from the point count the instrument reports, which can
				// differ from the requested points.
				waveData = new double[Convert.ToInt32(Query(":WAVeform:POINts?"))];
				Output(":WAVeform:DATA?");
				// The block is read as bytes; each sample is two bytes, so sample i is built from
				// bytes 2i and 2i+1 and read as a signed 16-bit value.
				byte[] data = (byte[])m_IODevice.ReadIEEEBlock(IEEEBinaryType.BinaryType_UI1, true, true);
				for(int i=0; i<data.Length; i+= 2)
				{
					waveData[i/2] = BitConverter.ToInt16(data, i);
				}

				return waveData;
			}
			catch (System.Runtime.InteropServices.COMException comEx)
			{
				Disconnect();
				throw new DeviceException("Connection has timeout. Please ensure that the instrument is connected. "
					+ "VISA error code: " + comEx.ErrorCode);
			}
			catch ( SystemException exception)
			{
				Disconnect();
				throw new DeviceException("Error reading waveform data from device.", exception);
			}
		}

		/// <summary>
		/// Send a query and return the results
		/// </summary>
		/// <param name="query">query string to be sent</param>
		/// <returns> data from the device</returns>
		public string Query(string query)
		{
			Output(query);
			return ReadInput();
		}

		/// <summary>
		/// Search for all connected device on VISA.
		/// </summary>
		/// <returns></returns>
		public string[] FindDevice()
		{
			IResourceManager3 resMngr = new ResourceManagerClass();
			// Returns every resource whose name ends in INSTR.
			return resMngr.FindRsrc(FIND_RSRC);
		}
		/// <summary>
		///  Provide an API to add in the minimum firmware revision against a specific instrument 
		/// series.
		/// </summary>
		/// <param name="series">the instrument series</param>
		/// <param name="minimumRevision"> the minimum required firmware revision</param>
		public void AddMinimumFirmwareRevision(DeviceSeries.Scope series, string minimumRevision)
		{
			// A second call for the same series replaces the earlier minimum.
			if (m_MinRevision.ContainsKey(series))
			{
				m_MinRevision[series] = minimumRevision;
			}
			else
			{
				m_MinRevision.Add(series, minimumRevision);
			}
		}
	}
}
