using System;
using System.Runtime.InteropServices;

namespace Keysight.STF.Device
{
	/// <summary>
	/// Class for SICLs
	/// </summary>
	/// <remarks>
	/// This class is required only if the instrument is capable of LXI VXI-11 only. Its is required 
	/// to set the timeout property of the SICL instance.
	/// </remarks>
	public class Sicl
	{
		#region DLL Import Declarations
		[DllImport("sicl32.dll", EntryPoint = "icmd", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern int icmdSicl(int id, int docmd, int datalen, int datawidth, int[] data);
		[DllImport("sicl32.dll", EntryPoint = "iopen", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern int iopen(string addr);
		[DllImport("sicl32.dll", EntryPoint = "iclose", ExactSpelling = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		private static extern int iclose(int id);

		private static int icmd(int id, int docmd, int[] data)
		{
			int wordw = 4;
			// Length is in bytes: one 4-byte int per element, so a single timeout value sends
			// datalen 4.
			int datalen = data.Length * wordw;

			//Send the 'data' to the function
			return icmdSicl(id,docmd, datalen, wordw, data);
		}
		public static void SetConnectionTimeout(string visaAddress,int timeout)
		{
			string saddress = String.Empty;
			string[] splitaddr = visaAddress.Split(new string[]{"::"},StringSplitOptions.RemoveEmptyEntries);

            if (splitaddr != null && splitaddr.Length > 1)
            {
				saddress = "lan[" + splitaddr[1] + "]:hpib7,7";
            }

			// Every failure, including a missing sicl32.dll, is swallowed, so a timeout that was
			// not applied is not reported.
			try
			{
				if (saddress.Length > 0)
				{
					int id = iopen(saddress);
					// Only a positive session id is used; the session is closed right after the
					// single command.
					if (id > 0)
					{
						int[] val_to_set = new int[1];
						val_to_set[0] = timeout;
						icmd(id,0x060008, val_to_set);
						iclose(id);
					}
				}
			}
			catch
			{
			}
		}
		#endregion
	}
}
