/*
 * Formats measured numbers as text with unit prefixes, holds the points of a voltage/current limit
 * mask, and runs the program without a main window. Main builds the core, serves it over a TCP
 * remoting channel, and points each remote request at a small set of static fields that hold the
 * selected tests, group and prompt option. Main then pumps Windows messages until a remote exit
 * request sets the flag. When a run completes, each result is drawn to a bitmap, handed back to
 * the core, and then the report is generated. A waveform request reads raw codes and scale factors
 * from the scope and turns them into values and times.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Windows.Forms;
using Agilent.SA.Graph.DrawEngine;
using Keysight.STF.Core;
using Keysight.STF.Remote;
using Keysight.STF.Type;
using Keysight.STF.Utilities;

namespace PowerAppGUI
{		
	/// <summary>
	/// Keeps no state of its own; each Convert method picks a prefix from the value's magnitude,
	/// scales the value, and passes the text to TruncateNumberText.
	/// </summary>
	public class CagConvert
	{
		public CagConvert()
		{
		}


		//////////////////////////////////////////////////////////////////
		// trunctuate the nunber of floating point values
		//////////////////////////////////////////////////////////////////
		private string TruncateNumberText(string strText, short nFraction)
		{
			// Cuts the text to nFraction digits after the point without rounding, so with 3 digits
			// "1.23456" becomes "1.234", and "2.0004" becomes "2.000" and then "2".
			// Convert.ToString uses the current culture, so where the decimal separator is a comma
			// no '.' is found and the text comes back whole.
			int nPosPoint = strText.IndexOf(".");

			// nothing special to do
			if (nPosPoint == -1 || (strText.Length - nPosPoint) <= nFraction)
				return strText;

			// take only the desired digits that follow the point
			strText = strText.Substring(0,nPosPoint + nFraction + 1);
			nPosPoint = strText.IndexOf(".");

			// After the cut, this holds exactly nFraction digits.
			string strSubFraction = strText.Substring(nPosPoint + 1,(strText.Length - nPosPoint - 1));

			int i;
			// Any nonzero digit keeps the fraction as it is; if every digit is zero, the integer
			// part alone is returned.
			for (i=0 ; i<strSubFraction.Length ; i++)
			{
				if (strSubFraction.Substring(i,1) != "0")
					return strText; // return on first non-zero
			}

			// just the integer part of the value
			return strText.Substring(0,nPosPoint);
		}

		//////////////////////////////////////////////////////////////////
		// convert double values into strings with multipliers
		//////////////////////////////////////////////////////////////////
		public string ConvertDoubleToVoltageString(double nVoltage)
		{
			// round out the values smaller than a picovolt assuming it's floating point error
			nVoltage = System.Math.Round(nVoltage,12);

			// Abs only chooses the prefix, so a negative value keeps its sign in the text. Because
			// of the rounding to 12 places above, anything under a picovolt is already zero here
			// and shows as "0 V".
			if (System.Math.Abs(nVoltage) < 1e-012)
				return "0 V";
			else if (System.Math.Abs(nVoltage) >= 1.0)
				return TruncateNumberText(Convert.ToString(nVoltage),3) + " V";
			else if (System.Math.Abs(nVoltage) >= 0.001)
				return TruncateNumberText(Convert.ToString(nVoltage * 1000),3) + " mV";
			else if (System.Math.Abs(nVoltage) >= 0.000001)
				return TruncateNumberText(Convert.ToString(nVoltage * 1000000),3) + " uV";
			else if (System.Math.Abs(nVoltage) >= 0.000000001)
				return TruncateNumberText(Convert.ToString(nVoltage * 1000000000),3) + " nV";
			else if (System.Math.Abs(nVoltage) >= 0.000000000001)
				return TruncateNumberText(Convert.ToString(nVoltage * 1000000000000),3) + " pV";
			else 
				return "0 V";			
		}
			
		public string ConvertDoubleToCurrentString(double nCurrent)
		{
			// round out the values smaller than a picoamp assuming it's floating point error
			nCurrent = System.Math.Round(nCurrent,12);

			// Follows the same ladder as the voltage method: values of 1 or more stay in amps, and
			// each step down multiplies by another thousand.
			if (System.Math.Abs(nCurrent) < 1e-012)
				return "0 A";
			if (System.Math.Abs(nCurrent) >= 1)
				return TruncateNumberText(Convert.ToString(nCurrent),3) + " A";
			else if (System.Math.Abs(nCurrent) >= 0.001)
				return TruncateNumberText(Convert.ToString(nCurrent * 1000),3) + " mA";
			else if (System.Math.Abs(nCurrent) >= 0.000001)
				return TruncateNumberText(Convert.ToString(nCurrent * 1000000),3) + " uA";
			else if (System.Math.Abs(nCurrent) >= 0.000000001)
				return TruncateNumberText(Convert.ToString(nCurrent * 1000000000),3) + " nA";
			else if (System.Math.Abs(nCurrent) >= 0.000000000001)
				return TruncateNumberText(Convert.ToString(nCurrent * 1000000000000),3) + " pA";
			else 
				return "0 A";			
		}

		/// <summary>
		/// Adds no prefix or unit; it only cuts the text to three fraction digits.
		/// </summary>
		public string ConvertDoubleToString(double nValue)
		{
			return TruncateNumberText(Convert.ToString(nValue),3);
		}

		/// <summary>
		/// Unlike the voltage, current and time methods, this one does not round to 12 places
		/// first. The prefix letter goes straight in front of strUnits, so (0.25, "W") gives 250
		/// and then "250 mW".
		/// </summary>
		public string ConvertDoubleToString(double nValue, string strUnits)
		{
			if (System.Math.Abs(nValue) < 1e-012)
				return "0 " + strUnits;
			if (System.Math.Abs(nValue) >= 1)
				return TruncateNumberText(Convert.ToString(nValue),3) + " " + strUnits;
			else if (System.Math.Abs(nValue) >= 0.001)
				return TruncateNumberText(Convert.ToString(nValue * 1000),3) + " m" + strUnits;
			else if (System.Math.Abs(nValue) >= 0.000001)
				return TruncateNumberText(Convert.ToString(nValue * 1000000),3) + " u" + strUnits;
			else if (System.Math.Abs(nValue) >= 0.000000001)
				return TruncateNumberText(Convert.ToString(nValue * 1000000000),3) + " n" + strUnits;
			else if (System.Math.Abs(nValue) >= 0.000000000001)
				return TruncateNumberText(Convert.ToString(nValue * 1000000000000),3) + " p" + strUnits;
			else 
				return "0 " + strUnits;			
		}

		public string ConvertDoubleToTimeString(double nTime)
		{
			// round out the values smaller than 1e-12 assuming it's floating point error
			nTime = System.Math.Round(nTime, 12);

			// A zero time shows as "0 ns" rather than "0 s". For example, 0.25 is below 1, so it
			// is multiplied by 1000 and becomes "250 ms".
			if (System.Math.Abs(nTime) < 1e-012)
				return "0 ns";
			if (System.Math.Abs(nTime) >= 1)
				return TruncateNumberText(Convert.ToString(nTime),3) + " s";
			else if (System.Math.Abs(nTime) >= 0.001)
				return TruncateNumberText(Convert.ToString(nTime * 1000),3) + " ms";
			else if (System.Math.Abs(nTime) >= 0.000001)
				return TruncateNumberText(Convert.ToString(nTime * 1000000),3) + " us";
			else if (System.Math.Abs(nTime) >= 0.000000001)
				return TruncateNumberText(Convert.ToString(nTime * 1000000000),3) + " ns";
			else if (System.Math.Abs(nTime) >= 0.000000000001)
				return TruncateNumberText(Convert.ToString(nTime * 1000000000000),3) + " ps";
			else 
				return "0 ns";			
		}
		
		public string ConvertDoubleToFrequencyString(double nFrequency)
		{
			// round out the values smaller than .1 assuming it's floating point error
			nFrequency = System.Math.Round(nFrequency, 1);

			// The value was rounded to tenths above, so anything below 0.5 Hz shows as zero. Here
			// the prefixes go up by dividing by 1000, and two fraction digits are kept, so 1500
			// becomes "1.5 kHz". GHz has no upper bound.
			if (System.Math.Abs(nFrequency) < 0.5)
				return "0 Hz";
			if (System.Math.Abs(nFrequency) < 1000)
				return TruncateNumberText(Convert.ToString(nFrequency),2) + " Hz";
			else if (System.Math.Abs(nFrequency) < 1000000)
				return TruncateNumberText(Convert.ToString(nFrequency / 1000),2) + " kHz";
			else if (System.Math.Abs(nFrequency) < 1000000000)
				return TruncateNumberText(Convert.ToString(nFrequency / 1000000),2) + " MHz";
			else 
				return TruncateNumberText(Convert.ToString(nFrequency / 1000000000),2) + " GHz";
		}

		public string ConvertDoubleToMagnitudeString(double nAmplitude)
		{
			// The cast cuts toward zero, so -3.7 shows as "-3 db".
			int nValue = (int) nAmplitude;
			return nValue.ToString () + " db";	
		}

		public string ConvertIntToHexString(int nValue)
		{
			// Gives lowercase digits with no prefix, so 255 becomes "ff"; a negative int comes out
			// in two's complement form.
			return Convert.ToString(nValue,16);
		}
		
		public string ConvertByteToHexString(byte nValue)
		{
			// Returns one uppercase digit for 0 to 15, unlike the lowercase result of
			// ConvertIntToHexString. Any larger byte returns an empty string.
			switch (nValue)
			{
				case 0:
					return "0";
				case 1:
					return "1";
				case 2:
					return "2";
				case 3:
					return "3";
				case 4:
					return "4";
				case 5:
					return "5";
				case 6:
					return "6";
				case 7:
					return "7";
				case 8:
					return "8";
				case 9:
					return "9";
				case 10:
					return "A";
				case 11:
					return "B";
				case 12:
					return "C";
				case 13:
					return "D";
				case 14:
					return "E";
				case 15:
					return "F";
			}

			return "";
		}

		
		public long ConvertHexStringToLong(string strHex)
		{
			// Return 0 if value is "XX" which stands for wild card
			if (strHex == "XX")
				return 0;

			// AllowHexSpecifier accepts bare hex digits only, so a "0x" prefix or any other
			// character makes long.Parse throw.
			return long.Parse(strHex,System.Globalization.NumberStyles.AllowHexSpecifier);
		}
	}

	////////////////////////////////////////////////////////////////////////
	// point definition for a limit mask
	////////////////////////////////////////////////////////////////////////
	public class CagMaskPoint : ICloneable
	{
		/// <summary>
		/// Stays 0 when a constructor without an index is used.
		/// </summary>
		ushort    nIndex;
		double nCurrent;
		double nVoltage;
		bool   bEditable;
		/// <summary>
		/// Each point owns its own converter, which is used only by the two GetAsString methods.
		/// </summary>
		private CagConvert agConvert = new CagConvert();

		/// <summary>
		/// The constructors take voltage before current; those without an editable argument make
		/// the point editable.
		/// </summary>
		public CagMaskPoint(double nVoltage_p, double nCurrent_p)
		{
			bEditable = true;
			nCurrent = nCurrent_p;
			nVoltage = nVoltage_p;
		}

		public CagMaskPoint(double nVoltage_p, double nCurrent_p, bool bEditable_p)
		{
			bEditable = bEditable_p;
			nCurrent = nCurrent_p;
			nVoltage = nVoltage_p;
		}

		public CagMaskPoint(ushort nIndex_p, double nVoltage_p, double nCurrent_p)
		{
			bEditable = true;
			nIndex = nIndex_p;
			nCurrent = nCurrent_p;
			nVoltage = nVoltage_p;
		}

		public CagMaskPoint(ushort nIndex_p, double nVoltage_p, double nCurrent_p, bool bEditable_p)
		{
			bEditable = bEditable_p;
			nIndex = nIndex_p;
			nCurrent = nCurrent_p;
			nVoltage = nVoltage_p;
		}

		public ushort Index
		{
			get
			{
				return nIndex;
			}
			set
			{
				nIndex = value;
			}
		}

		public double Voltage
		{
			get
			{
				return nVoltage;
			}
			set
			{
				nVoltage = value;
			}
		}

		public double Current
		{
			get
			{
				return nCurrent;
			}
			set
			{
				nCurrent = value;
			}
		}

		public bool Editable
		{
			get
			{
				return bEditable;
			}
			set
			{
				bEditable = value;
			}
		}

		/// <summary>
		/// The copy is a separate object, so changing it leaves the source point as it was.
		/// </summary>
		public object Clone()
		{
			// The clone keeps the index, voltage, current and the editable flag.
			return new CagMaskPoint(nIndex,nVoltage,nCurrent,bEditable);
		}

		/// <summary>
		/// Display keeps milliamps and smaller, so 0.0005 A shows as "500 uA".
		/// </summary>
		public string GetCurrentAsString()
		{
			return agConvert.ConvertDoubleToCurrentString(nCurrent);
		}

		/// <summary>
		/// Display keeps millivolts and smaller, so 0.004 V shows as "4 mV".
		/// </summary>
		public string GetVoltageAsString()
		{
			return agConvert.ConvertDoubleToVoltageString(nVoltage);
		}
	}

	////////////////////////////////////////////////////////////////////////
	// signature for mask point changed function
	////////////////////////////////////////////////////////////////////////
	public delegate void ChangedValueHandler(object sender, System.EventArgs e);

	public enum enumMaskEditMode { eMovingPoint, eAddingPoint, eDeletingPoint }

	/// <summary>
	/// The program's start: builds the core on the app directory (args: root [VISA address]; without
	/// an address the connection dialog picks the scope), serves it to remote clients as "STFRM" on
	/// port 9888, and answers the events that the main window answered, until a remote client asks
	/// it to exit.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Shared by Main and by every event handler below.
		/// </summary>
		private static MainCore agCore;
		/// <summary>
		/// Marked volatile because it can be set by a remoting request on a thread other than the
		/// one running the polling loop, and the loop must see the change.
		/// </summary>
		private static volatile bool bExitRequested = false;
		/// <summary>
		/// Empty until a client sets it; a run request executes exactly this list.
		/// </summary>
		private static string[] arSelectedTests = new string[0];
		/// <summary>
		/// Matched by name in FindGroup whenever a client asks for the available tests.
		/// </summary>
		private static string strSelectedGroup;
		/// <summary>
		/// Only stored and returned to clients; nothing else here reads it.
		/// </summary>
		private static string strPromptOption = CustomPromptAction.Show.ToString();

		[STAThread]
		public static void Main(string[] args)
		{
			agCore = new MainCore(args);
			// Assigned before the service type is registered, so the singleton RemoteManager can
			// reach the core from the first client call.
			RemoteManager.CoreApp = agCore;
			// The dialog is shown only when fewer than two arguments were given and the preference
			// is exactly the string "true".
			if( args.Length < 2 && agCore.GetPreferencesValue("Show connection dialog") == "true" )
				agCore.OpenConnectionDialog();
			// Starts at the root group's name, so at first FindGroup returns the root and every
			// test tag is available.
			strSelectedGroup = agCore.GetTestGroup().Name;

			// full type filtering, so that clients can hand in their event sinks...
			BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
			serverProvider.TypeFilterLevel = TypeFilterLevel.Full;
			IDictionary properties = new Hashtable();
			properties["port"] = 9888;
			ChannelServices.RegisterChannel(new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), serverProvider), false);
			// Singleton mode means all clients share one RemoteManager instance, served under the
			// name "STFRM" on port 9888.
			RemotingConfiguration.RegisterWellKnownServiceType(typeof(RemoteManager), "STFRM", WellKnownObjectMode.Singleton);

			// If the selected name no longer matches any group, FindGroup returns null and the
			// client gets an empty array.
			agCore.OnRemotingGetAvailTests += delegate { return GetTestTags(FindGroup(agCore.GetTestGroup(), strSelectedGroup)).ToArray(); };
			agCore.OnRemotingGetSelectedTests += delegate { return arSelectedTests; };
			// The tags are stored without checking them against the available tests.
			agCore.OnRemotingSetSelectedTests += delegate(object sender, string[] tags) { arSelectedTests = tags; };
			agCore.OnRemotingGetAvailTestGroups += delegate { return GetGroups(agCore.GetTestGroup()).ToArray(); };
			agCore.OnRemotingGetSelectedTestGroup += delegate { return new string[] { strSelectedGroup }; };
			// Only the first element of the array is used; the same holds for the prompt option
			// setter.
			agCore.OnRemotingSetSelectedTestGroup += delegate(object sender, string[] group) { strSelectedGroup = group[0]; };
			// The text is parsed with bool.Parse, so "true" switches to offline mode and anything
			// other than true or false throws.
			agCore.OnRemotingSetOfflineMode += delegate(object sender, string[] offline) { AppState.OnlineMode = !bool.Parse(offline[0]); };
			agCore.OnRemotingGetConnectionPromptOption += delegate { return new string[] { strPromptOption }; };
			agCore.OnRemotingSetConnectionPromptOption += delegate(object sender, string[] option) { strPromptOption = option[0]; };
			// Only STFException is caught and shown to the user; any other exception goes back to
			// the caller.
			agCore.OnRemotingRunTests += delegate
			{
				// the main window told the user why a run could not start...
				try { agCore.ExecuteTests(arSelectedTests); }
				catch( STFException e ) { UserMsg.Tell(e.Message, UserMsg.EMsgType.Error); }
			};
			agCore.OnRemotingCancelTests += delegate { agCore.CancelTestsExecution(); };
			agCore.OnRemotingNewProject += delegate { agCore.NewProject(); };
			// The full path is split into a folder and a bare name, so "projects\demo.stf" gives
			// "projects" and "demo". The selected group changes only when the load succeeds and
			// names a group.
			agCore.OnRemotingLoadProject += delegate(object sender, string[] project)
			{
				string strGroup;
				if( agCore.LoadProject(Path.GetDirectoryName(project[0]), Path.GetFileNameWithoutExtension(project[0]), out strGroup) && !string.IsNullOrEmpty(strGroup) )
					strSelectedGroup = strGroup;
			};
			// The loop sees the flag after its current sleep, then Main closes the core.
			agCore.OnRemotingExtiApp += delegate { bExitRequested = true; };
			agCore.OnRemotingUserConfigChanged += delegate { };
			// The message passed with the event is shown, not the exception's own text.
			agCore.OnTestError += delegate(string strMessage, STFException e) { UserMsg.Tell(strMessage, UserMsg.EMsgType.Error); };
			agCore.OnCompleteAllTests += new MainCore.CompleteAllTestEventHandler(agCore_OnCompleteAllTests);
			agCore.OnRequestTimebaseCursorPoints += new MainCore.RequestTimebaseCursorPointsHandler(agCore_OnRequestTimebaseCursorPoints);
			// Progress goes to the console as "caption: message".
			agCore.OnChangeProgressMessage += delegate(string strMessage, string strCaption) { Console.WriteLine(strCaption + ": " + strMessage); };

			// the message loop, until a remote client asks the program to exit...
			while( !bExitRequested )
			{
				// Pumps this STA thread's Windows messages, so dialogs and controls created here
				// keep working. The 50 ms sleep limits how often the flag is polled.
				Application.DoEvents();
				System.Threading.Thread.Sleep(50);
			}
			// Runs only after an exit request, because the loop has no other way to end.
			agCore.CloseCore();
		}

		/// <summary>
		/// Searches depth-first, checking each group before its subgroups, and returns the first
		/// match or null.
		/// </summary>
		private static TestGroup FindGroup(TestGroup agGroup, string strName)
		{
			if( agGroup.Name == strName )
				return agGroup;
			foreach( TestGroup agSubGroup in agGroup.SubGroups )
			{
				TestGroup agFound = FindGroup(agSubGroup, strName);
				if( agFound != null )
					return agFound;
			}
			return null;
		}

		/// <summary>
		/// Flattens the tree with each group before its subgroups, so a root A with children B
		/// (holding C) and D gives A, B, C, D.
		/// </summary>
		private static List<TestGroup> GetGroups(TestGroup agGroup)
		{
			List<TestGroup> agGroups = new List<TestGroup>();
			agGroups.Add(agGroup);
			foreach( TestGroup agSubGroup in agGroup.SubGroups )
				agGroups.AddRange(GetGroups(agSubGroup));
			return agGroups;
		}

		/// <summary>
		/// A null group gives an empty list. Otherwise the group's own tags come first, followed by
		/// those of each subgroup in turn.
		/// </summary>
		private static List<string> GetTestTags(TestGroup agGroup)
		{
			List<string> arTags = new List<string>();
			if( agGroup == null )
				return arTags;
			arTags.AddRange(agGroup.Tag);
			foreach( TestGroup agSubGroup in agGroup.SubGroups )
				arTags.AddRange(GetTestTags(agSubGroup));
			return arTags;
		}

		/// <summary>
		/// Answers a step's request for a waveform: the named waveform and its time axis as the
		/// connected scope holds them.
		/// </summary>
		private static void agCore_OnRequestTimebaseCursorPoints(string strWaveform, ref double[] arPoints, ref double[] arTimes)
		{
			// Each request opens a new API object on the core. Word format and LSB-first byte
			// order are set before QueryWaveform, so the codes are read as 16-bit words.
			FrameworkAPI agScope = new FrameworkAPI(agCore);
			agScope.SendCommandToDevice(":WAVeform:FORMat WORD");
			agScope.SendCommandToDevice(":WAVeform:BYTeorder LSBFirst");
			double[] arCodes = agScope.QueryWaveform(strWaveform);
			double nYIncrement = QueryNumber(agScope, ":WAVeform:YINCrement?");
			double nYOrigin = QueryNumber(agScope, ":WAVeform:YORigin?");
			double nYReference = QueryNumber(agScope, ":WAVeform:YREFerence?");
			double nXIncrement = QueryNumber(agScope, ":WAVeform:XINCrement?");
			double nXOrigin = QueryNumber(agScope, ":WAVeform:XORigin?");
			// The output arrays are replaced, not filled, and always match the code count.
			arPoints = new double[arCodes.Length];
			arTimes = new double[arCodes.Length];
			for( int i = 0; i < arCodes.Length; i++ )
			{
				// Converts each code to a value: code 1000 with reference 0, increment 0.001 and
				// origin -0.5 gives 0.5. The time of point i is i times the x increment plus the x
				// origin, so with 1e-9 and 0 point 3 falls at 3 ns.
				arPoints[i] = (arCodes[i] - nYReference) * nYIncrement + nYOrigin;
				arTimes[i] = i * nXIncrement + nXOrigin;
			}
		}

		private static double QueryNumber(FrameworkAPI agScope, string strQuery)
		{
			// The invariant culture reads the scope's '.' decimals whatever the machine's locale;
			// a reply that is not a number throws.
			return double.Parse(agScope.QueryDevice(strQuery), System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Draws the run's waveform, mask and bar graph results, hands the images to the core and
		/// generates the report, as the main window did.
		/// </summary>
		private static void agCore_OnCompleteAllTests(List<string> arTestTags, bool bCanceled)
		{
			// For each tag, results that are null, image-only or have no points are skipped. An XY
			// result is drawn as one x,y set; any other result is drawn as a trace.
			foreach( string strTag in arTestTags )
			{
				WaveformResult[] arWaveforms = agCore.GetWaveformResults(strTag, true);
				if( arWaveforms != null )
				{
					foreach( WaveformResult agResult in arWaveforms )
					{
						if( agResult != null && !agResult.ImageOnly && agResult.Points != null )
							agCore.SaveImage(strTag, agResult, DrawGraph(agResult.XUnit, agResult.YUnit, agResult.XMin, agResult.XMax, agResult.YMin, agResult.YMax, agResult.XDelta, agResult.IsXY ? null : agResult.Points, agResult.IsXY ? new double[][] { agResult.Points } : null));
					}
				}
				MaskTestResult agMask = agCore.GetMaskTestResult(strTag, true);
				// The mask, the measured waveform and the violations are passed in that order, so
				// DrawGraph draws them as a red line, then yellow and magenta dots.
				if( agMask != null )
					agCore.SaveImage(strTag, agMask, DrawGraph(agMask.XUnit, agMask.YUnit, agMask.XMin, agMask.XMax, agMask.YMin, agMask.YMax, 0, null, new double[][] { agMask.MaskPoints, agMask.WaveformPoints, agMask.ViolatePoints }));
				BarGraphResult agBars = agCore.GetBarGraphResult(strTag, true);
				if( agBars != null )
					agCore.SaveImage(strTag, agBars, DrawGraph("", "", 0, Math.Max(1, agBars.Actual.Length - 1), 0, 0, 1, agBars.Actual, null));
			}
			// Runs once, after every tag's images are saved.
			agCore.GenerateReport();
		}

		/// <summary>
		/// Draws a graph: the points of a trace against time, or sets of x,y pairs (a spectrum or a
		/// mask, the measured points and the violations) as lines and dots.
		/// </summary>
		private static Image DrawGraph(string strXUnit, string strYUnit, double nXMin, double nXMax, double nYMin, double nYMax, double nXDelta, double[] arPoints, double[][] arXYSets)
		{
			// The control is never shown; it is sized to 640 by 400 only so it can be painted into
			// a bitmap of the same size.
			DrawEngineCtl agGraph = new DrawEngineCtl();
			agGraph.Size = new Size(640, 400);
			agGraph.CData.XUnit = strXUnit;
			agGraph.CData.YUnit = strYUnit;
			agGraph.CScale.XAxisMin = nXMin;
			agGraph.CScale.XAxisMax = nXMax;
			agGraph.CScale.YMin = nYMin;
			agGraph.CScale.YMax = nYMax;
			// A trace sets only y values; its x positions come from XFirst and a fixed XDelta
			// step.
			if( arPoints != null )
			{
				agGraph.CData[0].XFirst = nXMin;
				agGraph.CData[0].XDelta = nXDelta;
				agGraph.CData[0].DataSet(arPoints, false, false, arPoints.Length, 0);
			}
			if( arXYSets != null )
			{
				// The XY sets are drawn by this handler when the control paints, which
				// DrawToBitmap triggers.
				agGraph.Paint += delegate(object sender, PaintEventArgs e)
				{
					Rectangle rcGrid = agGraph.CGrid.GridRectangle;
					Color[] arColors = { Color.Red, Color.Yellow, Color.Magenta };
					for( int nSet = 0; nSet < arXYSets.Length; nSet++ )
					{
						double[] arXY = arXYSets[nSet];
						if( arXY == null || arXY.Length < 2 )
							continue;
						// Each set is a flat list of x,y pairs, so an odd last element is dropped.
						// A pair maps linearly into the grid, with y flipped: x = 5 on a 0 to 10
						// axis over a grid 500 wide starting at 50 lands at 300.
						PointF[] arScreen = new PointF[arXY.Length / 2];
						for( int i = 0; i < arScreen.Length; i++ )
							arScreen[i] = new PointF((float)(rcGrid.Left + (arXY[2 * i] - nXMin) / (nXMax - nXMin) * rcGrid.Width),
								(float)(rcGrid.Bottom - (arXY[2 * i + 1] - nYMin) / (nYMax - nYMin) * rcGrid.Height));
						using( Brush agBrush = new SolidBrush(arColors[nSet]) )
						{
							// The first set is joined as a line; every other set, or a first set
							// with a single point, is drawn as 3-by-3 squares centered on each
							// point.
							if( nSet == 0 && arScreen.Length > 1 )
								e.Graphics.DrawLines(new Pen(agBrush), arScreen);
							else
								foreach( PointF pt in arScreen )
									e.Graphics.FillRectangle(agBrush, pt.X - 1, pt.Y - 1, 3, 3);
						}
					}
				};
			}
			Bitmap agImage = new Bitmap(agGraph.Width, agGraph.Height);
			agGraph.DrawToBitmap(agImage, new Rectangle(0, 0, agImage.Width, agImage.Height));
			// The control is disposed once its drawing is copied; the bitmap is returned for the
			// caller to keep.
			agGraph.Dispose();
			return agImage;
		}
	}  // Program class
}
