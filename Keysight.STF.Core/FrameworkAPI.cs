/*
 * Gives test scripts one object through which they reach the framework: device I/O, variables and
 * expressions, test progress, display hooks and result reporting. Each member forwards to a
 * manager held by the shared MainCore, so the state lives there and this class mostly adapts
 * arguments. Most reporting calls cache results under the tag of the test that is running, read
 * from TestManager at the moment of the call, so they belong inside a running test; overloads that
 * take an explicit testTag skip that lookup. Waveform colours, given as plain names or as
 * %...:name% variable references, are resolved to a WaveformTypeColor before waveform results are
 * cached.
 */
using System;
using System.Collections.Generic;
using Keysight.STF.Type;
using Keysight.STF.Utilities;
using System.IO;
using System.Drawing;
using Keysight.STF.Data;
using Keysight.STF.Report;
using Keysight.STF.Device;
using System.Text.RegularExpressions;

namespace Keysight.STF.Core
{
    /// <summary>
    /// Implements the device, data, UI, test and report interfaces on one instance, so a script
    /// holding any one of those interfaces reaches the same MainCore.
    /// </summary>
    public class FrameworkAPI : IFrameworkDeviceAPI, IFrameworkDataAPI, IFrameworkUIAPI, IFrameworkTestAPI, IFrameworkReportAPI
    {
        #region variables
        /// <summary>
        /// Shared core whose ScriptManager, TestManager, DeviceManager and DataManager every member
        /// calls; it is set once in the constructor and is not checked for null.
        /// </summary>
        private MainCore m_core;
        #endregion
        #region constructor
        public FrameworkAPI(MainCore core)
        {
            m_core = core;
        }
        #endregion
        #region IFramework Test API - Public Methods and Properties
        /// <summary>
        /// Looks the test up by tag through ScriptManager, then runs it through TestManager with
        /// false as the second argument and returns TestManager's result.
        /// </summary>
        public bool RunTest(string testTag)
        {
            Test test = m_core.ScriptManager.GetSpecificTest(testTag);
            return m_core.TestManager.RunTest(test, false);
        }
        public int GetTotalTestToRun()
        {
            return m_core.TestManager.TotalTests;
        }
        public int GetRemainingTestToRun()
        {
            return m_core.TestManager.RemainingTests;
        }
        public string GetRunningTestTag()
        {
            return m_core.TestManager.RunningTestTag;
        }
        public string GetRunningTestName()
        {
            return m_core.TestManager.RunningTestName;
        }
        public bool IsOnlineMode()
        {
            return AppState.OnlineMode;
        }
        /// <summary>
        /// Reads the same AppState.TimebaseMode flag that decides whether AddWaveformResult skips
        /// duplicate channel waveforms.
        /// </summary>
        public bool IsAcqGating()
        {
            return AppState.TimebaseMode;
        }
        public void AddTestTagToSuccess(string testTag)
        {
            m_core.TestManager.AddSuccessfulTest(testTag);
        }
        #endregion
        #region IFrameworkDeviceAPI - Public Methods and Properties
        public string QueryDevice(string query)
        {
            return m_core.DeviceManager.SendQuery(query);
        }
        public void SendCommandToDevice(string command)
        {
            m_core.DeviceManager.SendCommand(command);
        }
        /// <summary>
        /// The timeout is not taken from the caller; 60000 is always passed, and SetTimeout can
        /// change it afterwards.
        /// </summary>
        public void MakeNewConnectionToDevice(string VisaAddress)
        {
            m_core.DeviceManager.MakeNewConnection(VisaAddress, 60000);
        }
        public void SetTimeout(int timeout)
        {
            m_core.DeviceManager.SetConnectionTimeout(timeout);
        }
        public double[] QueryWaveform(string channel)
        {
            return m_core.DeviceManager.GetWaveformPoints(channel);
        }
        /// <summary>
        /// Takes the model of the device the core reports as connected and maps it to a scope
        /// series through DeviceManager.
        /// </summary>
        public Keysight.STF.Type.DeviceSeries.Scope GetDeviceModelSeries()
        {
            return m_core.DeviceManager.GetScopeSeries(m_core.GetConnectedDeviceInfo().Model);
        }
        #endregion
        #region IFrameworkDataAPI - Public Methods and Properties
        #region Data Handling
        /// <summary>
        /// Passes false as the third argument to DataManager.SetVar.
        /// </summary>
        public void SetVar(string name, object value)
        {
            m_core.DataManager.SetVar(name, value, false);
        }
        /// <summary>
        /// Chooses the typed getter by the full name of the requested type: typeof(double) gives
        /// "System.Double" and reads a numeric variable, typeof(double[]) a waveform variable and
        /// typeof(string) a string variable. Any other type, such as typeof(int), returns null
        /// without reading anything.
        /// </summary>
        public object GetVar(string name, System.Type type)
        {
            switch (type.ToString())
            {
                case "System.Double":
                    return m_core.DataManager.GetNumVar(name);
                case "System.Double[]":
                    return m_core.DataManager.GetWavVar(name);
                case "System.String":
                    return m_core.DataManager.GetStrVar(name);
            }
            return null;
        }
        /// <summary>
        /// Variable references in the text are replaced first, and only the substituted text is
        /// parsed into a node tree and evaluated, so the parser never sees the unresolved names.
        /// </summary>
        public double EvaluateExpression(string expression)
        {
            // SubsituteString returns object; the "as" cast yields null when it returns something
            // other than a string.
            string substituted = m_core.DataManager.SubsituteString(expression) as string;
            Parser parser = new Parser();
            NodeEvaluator nodeEval = new NodeEvaluator();
            Node node = parser.Parse(substituted);

            return nodeEval.Evaluate(node);
        }
        public string SubsituteExpression(string expression)
        {
            return m_core.DataManager.SubsituteString(expression) as string;
        }
        public void AssignExpression(string expression)
        {
            m_core.DataManager.SetAssignmentVar(expression);
        }
        /// <summary>
        /// Convenience overload for callers that need only the amplitude values; the time points
        /// are fetched into a local and dropped.
        /// </summary>
        public void GetTimebaseMeasWaveform(string waveformName, ref double[] waveformPoints)
        {
            double[] timePoints = null;
            GetTimebaseMeasWaveform(waveformName, ref waveformPoints, ref timePoints);
        }
        public void GetTimebaseMeasWaveform(string waveformName, ref double[] waveformPoints, ref double[] timePoints)
        {
            // Both arrays are passed by ref to the core's FireOnRequestTimebaseCursorPoints, so on
            // return they hold whatever that call leaves in them.
            m_core.FireOnRequestTimebaseCursorPoints(waveformName, ref waveformPoints, ref timePoints);
        }
        #endregion
        #endregion

        #region IFrameworkUIAPI - Public Methods and Properties
        public void EnabledUIDisplayConfig(string configName, bool enabled)
        {
            // The running test's tag is added so the core knows which test the display setting
            // belongs to.
            m_core.EnabledUIDisplayConfig(configName, enabled, m_core.TestManager.RunningTestTag);
        }
        public void ChangeDisplayStatus(string message, string caption)
        {
            m_core.ChangeProgressDialogMessage(message, caption);
        }
        public void ClearAttributeTable()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        public void ClearAttributeTable(AttributeResult.AttributeResultTable tableType)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        public void ClearAllWaveform()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        public void ShowDualMarker(string[] waveformName, double startTime, double endTime)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        public void ShowCustomWaveform(string WaveformName, Color color, string associateWaveform, double[] points, double xMin, double xMax, double xOffset, double xDelta, double yMin, double yMax, double yOffset, string unit, int downSample)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        public void ShowCustomWaveform(string WaveformName, Color color, string associateWaveform, double[] points, double xMin, double xMax, double xOffset, double xDelta, double yMin, double yMax, double yOffset, string unit)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        public void ShowCustomMaskWaveform(double[] waveformPoints, double xMin, double xMax, double yMin, double yMax, string xUnit, string yUnit)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        public void ShowCustomMaskWaveform(double[] waveformPoints, double[] violatePoints,
                                                    double xMin, double xMax, double yMin, double yMax, string xUnit, string yUnit)
        {
            throw new Exception("The method or operation is not implemented.");
        }      
        public void HighlightBarGraph(int barNo)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion
        #region IFrameworkReportAPI - Public Methods and Properties

        #region Add Attribute Result
        /// <summary>
        /// Numeric attribute overloads build the result with true as the fifth argument and cache
        /// it under the running test's tag.
        /// </summary>
        public void AddAttributeResult(string attributeName, AttributeResult.AttributeResultTable tableType, double value, string unit)
        {
            AttributeResult r = new AttributeResult(attributeName, tableType, value, unit, true);
            m_core.DataManager.AddCacheAttributeResult(m_core.TestManager.RunningTestTag, r);
        }
        public void AddAttributeResult(string attributeName, AttributeResult.AttributeResultTable tableType, double value, string unit, string startTimeStamp, string endTimeStamp)
        {
            AttributeResult r = new AttributeResult(attributeName, tableType, value, unit, true, startTimeStamp, endTimeStamp);
            m_core.DataManager.AddCacheAttributeResult(m_core.TestManager.RunningTestTag, r);
        }
        public void AddAttributeResult(string attributeName, AttributeResult.AttributeResultTable tableType, double value, string unit, string startTimeStamp, string endTimeStamp, string associateWaveform)
        {
            // A single associated waveform name is wrapped in a one-element array so it takes the
            // same constructor as the array overload below.
            AttributeResult r = new AttributeResult(attributeName, tableType, value, unit, true, startTimeStamp, endTimeStamp, new string[] { associateWaveform });
            m_core.DataManager.AddCacheAttributeResult(m_core.TestManager.RunningTestTag, r);
        }
        public void AddAttributeResult(string attributeName, AttributeResult.AttributeResultTable tableType, double value, string unit, string startTimeStamp, string endTimeStamp, string[] associateWaveform)
        {
            AttributeResult r = new AttributeResult(attributeName, tableType, value, unit, true, startTimeStamp, endTimeStamp, associateWaveform);
            m_core.DataManager.AddCacheAttributeResult(m_core.TestManager.RunningTestTag, r);
        }
        /// <summary>
        /// The string-valued overloads use the three-argument constructor, without unit or the true
        /// flag used by numeric values.
        /// </summary>
        public void AddAttributeResult(string attributeName, AttributeResult.AttributeResultTable tableType, string value)
        {
            AttributeResult r = new AttributeResult(attributeName, tableType, value);
            m_core.DataManager.AddCacheAttributeResult(m_core.TestManager.RunningTestTag, r);
        }
        /// <summary>
        /// Caches under the given testTag instead of the running test, so results can be attached
        /// to a test other than the current one.
        /// </summary>
        public void AddAttributeResult(string testTag, string attributeName, AttributeResult.AttributeResultTable tableType, string value)
        {
            AttributeResult r = new AttributeResult(attributeName, tableType, value);
            m_core.DataManager.AddCacheAttributeResult(testTag, r);

        }
        public void AddAttributeResult(string testTag, string attributeName, AttributeResult.AttributeResultTable tableType, double value, string unit)
        {
            AttributeResult r = new AttributeResult(attributeName, tableType, value, unit, true);
            m_core.DataManager.AddCacheAttributeResult(testTag, r);
        }
        #endregion
        #region Add Waveform Result
        /// <summary>
        /// Channel waveforms in timebase mode are cached only once per name for the running test;
        /// math waveforms, unrecognised colours and any waveform outside timebase mode are always
        /// cached, even if the name repeats.
        /// </summary>
        public void AddWaveformResult(string WaveformName, string color,
            double[] points, double xMin, double xMax, double xOffset, double xDelta, double yMin, double yMax, double yOffset,
            double ground, string unit, int downSample)
        {
            // For example "CH2" becomes Channel2 and takes the duplicate check below in timebase
            // mode, while "Vmath" becomes Math and is added every time.
            WaveformTypeColor colorResult = GetWaveformTypeColor(color);
            if (colorResult == WaveformTypeColor.NONE
                || colorResult == WaveformTypeColor.Math
                || !AppState.TimebaseMode)
            {
                WaveformResult result = new WaveformResult(WaveformName, colorResult, points, xMin, xMax, xOffset, yMin, yMax, yOffset,
                    xDelta, ground, unit, downSample);
                m_core.DataManager.AddCacheWaveformResult(m_core.TestManager.RunningTestTag, result);
            }
            else
            {
                // Scans the waveforms already cached for the running test; a later call with a
                // name already present is silently ignored, so the first points given for that
                // name are kept.
                if (LacksWaveformResult(WaveformName, m_core.DataManager.GetWaveformResult(m_core.TestManager.RunningTestTag)))
                {
                    WaveformResult result = new WaveformResult(WaveformName, colorResult, points, 
                        xMin, xMax, xOffset, yMin, yMax, yOffset,
                        xDelta, ground, unit, downSample);
                    m_core.DataManager.AddCacheWaveformResult(m_core.TestManager.RunningTestTag, result);
                }
            }
        }
        /// <summary>
        /// Same rule as above, carrying associated waveform names instead of a down-sample value.
        /// </summary>
        public void AddWaveformResult(string WaveformName, string color,
            double[] points, double xMin, double xMax, double xOffset, double xDelta, double yMin, double yMax, double yOffset,
            double ground, string unit, string[] associateWaveform)
        {
            WaveformTypeColor colorResult = GetWaveformTypeColor(color);
            if (colorResult == WaveformTypeColor.NONE
                || colorResult == WaveformTypeColor.Math
                || !AppState.TimebaseMode)
            {
                WaveformResult result = new WaveformResult(WaveformName, colorResult, points,
                    xMin, xMax, xOffset, yMin, yMax, yOffset,
                    xDelta, ground, unit, associateWaveform);
                m_core.DataManager.AddCacheWaveformResult(m_core.TestManager.RunningTestTag, result);
            }
            else
            {
                if (LacksWaveformResult(WaveformName, m_core.DataManager.GetWaveformResult(m_core.TestManager.RunningTestTag)))
                {
                    WaveformResult result = new WaveformResult(WaveformName, colorResult, points,
                        xMin, xMax, xOffset, yMin, yMax, yOffset,
                        xDelta, ground, unit, associateWaveform);
                    m_core.DataManager.AddCacheWaveformResult(m_core.TestManager.RunningTestTag, result);
                }
            }
        }
        /// <summary>
        /// Same rule as above with neither down-sample nor associated waveforms.
        /// </summary>
        public void AddWaveformResult(string WaveformName, string color,
            double[] points, double xMin, double xMax, double xOffset, double xDelta, double yMin, double yMax, double yOffset,
            double ground, string unit)
        {
            WaveformTypeColor colorResult = GetWaveformTypeColor(color);
            if (colorResult == WaveformTypeColor.NONE
                || colorResult == WaveformTypeColor.Math
                || !AppState.TimebaseMode)
            {
                WaveformResult result = new WaveformResult(WaveformName, colorResult, points, xMin, xMax, xOffset, yMin, yMax, yOffset,
                    xDelta, ground, unit);
                m_core.DataManager.AddCacheWaveformResult(m_core.TestManager.RunningTestTag, result);
            }
            else
            {
                if (LacksWaveformResult(WaveformName, m_core.DataManager.GetWaveformResult(m_core.TestManager.RunningTestTag)))
                {
                    WaveformResult result = new WaveformResult(WaveformName, colorResult, points,
                        xMin, xMax, xOffset, yMin, yMax, yOffset,
                        xDelta, ground, unit);
                    m_core.DataManager.AddCacheWaveformResult(m_core.TestManager.RunningTestTag, result);
                }
            }
        }
        /// <summary>
        /// Same rule as above with both a down-sample value and associated waveform names.
        /// </summary>
        public void AddWaveformResult(string WaveformName, string color, 
            double[] points, double xMin, double xMax, double xOffset, double xDelta, double yMin, double yMax, double yOffset,
            double ground, string unit, int downSample, string[] associateWaveform)
        {
            WaveformTypeColor colorResult = GetWaveformTypeColor(color);
            if (colorResult == WaveformTypeColor.NONE
                || colorResult == WaveformTypeColor.Math
                || !AppState.TimebaseMode)
            {
                WaveformResult result = new WaveformResult(WaveformName, colorResult, points, xMin, xMax, xOffset, yMin, yMax, yOffset,
                    xDelta, ground, unit, downSample, associateWaveform);
                m_core.DataManager.AddCacheWaveformResult(m_core.TestManager.RunningTestTag, result);
            }
            else
            {
                if (LacksWaveformResult(WaveformName, m_core.DataManager.GetWaveformResult(m_core.TestManager.RunningTestTag)))
                {
                    WaveformResult result = new WaveformResult(WaveformName, colorResult, points, 
                        xMin, xMax, xOffset, yMin, yMax, yOffset,
                        xDelta, ground, unit, downSample, associateWaveform);
                    m_core.DataManager.AddCacheWaveformResult(m_core.TestManager.RunningTestTag, result);
                }
            }
        }
        /// <summary>
        /// Overloads with separate x and y units take no xDelta or ground and skip the timebase
        /// duplicate check, so every call adds a result, even with a name already cached.
        /// </summary>
        public void AddWaveformResult(string WaveformName, string color,
             double[] points, double xMin, double xMax, double xOffset, double yMin, double yMax, double yOffset,
             string xUnit, string yUnit, int downSample)
        {
            WaveformTypeColor colorResult = GetWaveformTypeColor(color);
            WaveformResult result = new WaveformResult(WaveformName, colorResult, points, xMin, xMax, xOffset, yMin, yMax, yOffset,
                xUnit, yUnit, downSample);
            m_core.DataManager.AddCacheWaveformResult(m_core.TestManager.RunningTestTag, result);
        }
        public void AddWaveformResult(string WaveformName, string color,
             double[] points, double xMin, double xMax, double xOffset, double yMin, double yMax, double yOffset,
             string xUnit, string yUnit, int downSample, string[] associateWaveform)
        {
            WaveformTypeColor colorResult = GetWaveformTypeColor(color);
            WaveformResult result = new WaveformResult(WaveformName, colorResult, points, xMin, xMax, xOffset, yMin, yMax, yOffset,
                    xUnit, yUnit, downSample, associateWaveform);
            m_core.DataManager.AddCacheWaveformResult(m_core.TestManager.RunningTestTag, result);
        }
        public void AddWaveformResult(string WaveformName, string color,
             double[] points, double xMin, double xMax, double xOffset, double yMin, double yMax, double yOffset,
             string xUnit, string yUnit, string[] associateWaveform)
        {
            WaveformTypeColor colorResult = GetWaveformTypeColor(color);
            WaveformResult result = new WaveformResult(WaveformName, colorResult, points, xMin, xMax, xOffset, yMin, yMax, yOffset,
                    xUnit, yUnit, associateWaveform);
            m_core.DataManager.AddCacheWaveformResult(m_core.TestManager.RunningTestTag, result);
        }
        public void AddWaveformResult(string WaveformName, string color,
             double[] points, double xMin, double xMax, double xOffset, double yMin, double yMax, double yOffset,
             string xUnit, string yUnit)
        {
            WaveformTypeColor colorResult = GetWaveformTypeColor(color);
            WaveformResult result = new WaveformResult(WaveformName, colorResult, points, xMin, xMax, xOffset, yMin, yMax, yOffset,
                    xUnit, yUnit);
            m_core.DataManager.AddCacheWaveformResult(m_core.TestManager.RunningTestTag, result);
        }
        /// <summary>
        /// Uses the running test's tag and forwards to the overload that takes an explicit tag.
        /// </summary>
        public void AddWaveformImage(string imageName, string filePath, bool deleteOriginal)
        {
            AddWaveformImage(m_core.TestManager.RunningTestTag, imageName, filePath, deleteOriginal);
        }
        public void AddWaveformImage(string testTag, string imageName, string filePath, bool deleteOriginal)
        {
            // A relative path is taken under the working folder.
            if (!Path.IsPathRooted(filePath))
            {
                // Assume its under the working folder!
                filePath = AppState.WorkingDirectory + "//" + filePath;
            }

            // A missing file is reported to the user and the method returns without caching
            // anything or deleting.
            if (!File.Exists(filePath))
            {
                UserMsg.Tell("Unable to find image file: " + filePath, "Error", UserMsg.EMsgType.Error);
                return;
            }

            // now copy the original file to working directory
            Image image = Image.FromFile(filePath.Replace('\\', Path.DirectorySeparatorChar));  // load this file to STF
            // The copy is saved under the same testTag argument the result below is cached under.
            string fileName = m_core.SaveImage(testTag, imageName, image);
            // Image.FromFile keeps the source file locked until the image is disposed, so
            // disposing here, before the optional File.Delete, lets the original be deleted.
            if (image != null)
            {
                image.Dispose();
            }
            // A null name from SaveImage means no copy was made; then the original is kept and no
            // result is cached.
            if (fileName != null)
            {
                if (deleteOriginal)
                {
                    File.Delete(filePath);
                }
                // Add to waveform result so that it is displayed on Report Viewer and in the final Report
                WaveformResult wf = new WaveformResult(imageName, fileName);
                m_core.DataManager.AddCacheWaveformResult(testTag, wf);
            }
        }
        public void AddMaskResult(string name, double[] waveformPoints,
            double[] maskPoints, double xMin, double xMax, double yMin, double yMax, string xUnit, string yUnit, string Scale)
        {
            // Without violation points the count is passed as 0 and the violation array as null.
            AddMaskResult(name, waveformPoints, null, maskPoints, xMin, xMax, yMin, yMax, xUnit, yUnit, 0, Scale);
        }
        public void AddMaskResult(string name, double[] waveformPoints, double[] violatePoints,
            double[] maskPoints, double xMin, double xMax, double yMin, double yMax, string xUnit, string yUnit, string Scale)
        {
            // The violation count is half the array length, so the points are read as pairs; 10
            // values give 5 violations.
            AddMaskResult(name, waveformPoints, violatePoints, maskPoints, xMin, xMax, yMin, yMax, xUnit, yUnit, violatePoints.Length / 2, Scale);
        }
        public void AddMaskResult(string name, double[] waveformPoints, double[] violatePoints, 
            double[] maskPoints, double xMin, double xMax, double yMin, double yMax, string xUnit, string yUnit, 
            int numViolate, string Scale)
        {
            // Every mask overload ends here and caches the result under the running test's tag.
            MaskTestResult newResult = new MaskTestResult(name, waveformPoints, violatePoints, maskPoints, xMin, xMax, yMin, yMax, xUnit, yUnit, numViolate, Scale);
            m_core.DataManager.AddCacheMaskTestResult(m_core.TestManager.RunningTestTag, newResult);
        }
        #endregion

        #region Add PassFail
        public void AddPassFailResult(string spec, string actual, double margin, PassFailResult.PassFailState passfail, string testName)
        {
            PassFailResult r = new PassFailResult(spec, actual, margin, passfail, testName);
            m_core.DataManager.AddCachePassFailResult(m_core.TestManager.RunningTestTag, r);
        }
        public void AddPassFailResult(string spec, double actual, string unit, double margin, PassFailResult.PassFailState passfail, string testName)
        {
            PassFailResult r = new PassFailResult(spec, actual, unit, margin, passfail, testName);
            m_core.DataManager.AddCachePassFailResult(m_core.TestManager.RunningTestTag, r);
        }
        /// <summary>
        /// Overloads without a test name forward with null as the name.
        /// </summary>
        public void AddPassFailResult(string spec, string actual, double margin, PassFailResult.PassFailState passfail)
        {
            AddPassFailResult(spec, actual, margin, passfail, null);
        }
        public void AddPassFailResult(string spec, double actual, string unit, double margin, PassFailResult.PassFailState passfail)
        {
            AddPassFailResult(spec, actual, unit, margin, passfail, null);
        }
        public void AddBarGraphResult(Double[] limit, Double[] actualValue)
        {
            BarGraphResult r = new BarGraphResult(limit, actualValue);
            m_core.DataManager.AddCacheBarGraphResult(m_core.TestManager.RunningTestTag, r);
        }

        /// <summary>
        /// Only index pairs where both the limit and the actual value start with a digit are
        /// converted and kept, so the two arrays stay aligned. For limit {"5", "-2"} and actual
        /// {"4", "1"}, only 5 and 4 are kept, because "-2" starts with a minus sign. Values like
        /// ".5" are dropped the same way.
        /// </summary>
        public void AddBarGraphResult(string[] limit, string[] actualValue)
        {
            List<double> limitDouble = new List<double>();
            List<double> actualDouble = new List<double>();

            // The loop runs over limit's length and reads actualValue at the same index, so both
            // arrays are expected to have the same length.
            for (int i = 0; i < limit.Length; ++i)
            {
                if (Char.IsDigit(limit[i], 0) && Char.IsDigit(actualValue[i], 0))
                {
                    limitDouble.Add(Convert.ToDouble(limit[i]));
                    actualDouble.Add(Convert.ToDouble(actualValue[i]));
                }
            }
            BarGraphResult r = new BarGraphResult(limitDouble.ToArray(), actualDouble.ToArray());
            m_core.DataManager.AddCacheBarGraphResult(m_core.TestManager.RunningTestTag, r);
        }

        public void AddBarGraphResult(string name, double[] limit, double[] actualValue)
        {
            BarGraphResult r = new BarGraphResult(name, limit, actualValue);
            m_core.DataManager.AddCacheBarGraphResult(m_core.TestManager.RunningTestTag, r);
        }

        /// <summary>
        /// Same filtering as the unnamed string overload, with the name passed on to the result.
        /// </summary>
        public void AddBarGraphResult(string name, string[] limit, string[] actualValue)
        {
            List<double> limitDouble = new List<double>();
            List<double> actualDouble = new List<double>();

            for (int i = 0; i < limit.Length; ++i)
            {
                if (Char.IsDigit(limit[i], 0) && Char.IsDigit(actualValue[i], 0))
                {
                    limitDouble.Add(Convert.ToDouble(limit[i]));
                    actualDouble.Add(Convert.ToDouble(actualValue[i]));
                }
            }
            BarGraphResult r = new BarGraphResult(name, limitDouble.ToArray(), actualDouble.ToArray());
            m_core.DataManager.AddCacheBarGraphResult(m_core.TestManager.RunningTestTag, r);
        }
        #endregion

        #endregion
        #region Private Methods and Properties
        /// <summary>
        /// A colour of the form "%prefix:name%", with optional leading spaces, is taken as a
        /// reference to a string variable: the part after the last colon is looked up with
        /// GetStrVar and its value converted. If matching or the lookup throws, including a null
        /// colour that Regex.Match rejects, the raw colour string is converted instead.
        /// </summary>
        private WaveformTypeColor GetWaveformTypeColor(string color)
        {
            // The pattern allows no '%' in the part after the colon and requires the string to end
            // with '%'.
            Regex rx = new Regex(@"^\s*%(.*):([^%]*)%$", RegexOptions.Compiled);
            WaveformTypeColor colorResult;
            try
            {
                Match m = rx.Match(color);
                colorResult = ConvertStringToType(m_core.DataManager.GetStrVar(m.Groups[2].Value));
            }
            catch
            {
                colorResult = ConvertStringToType(color);
            }
            return colorResult;
        }
        /// <summary>
        /// Returns true when no cached results exist (null) or when no result carries the exact,
        /// case-sensitive name; it stops at the first match.
        /// </summary>
        private bool LacksWaveformResult(string waveformName, WaveformResult[] results)
        {
            if (results == null)
            {
                return true;
            }
            bool found = false;
            foreach (WaveformResult w in results)
            {
                if (w.Name == waveformName)
                {
                    found = true;
                    break;
                }
            }
            return (!found);
        }
        /// <summary>
        /// Checks the last character first: a trailing 1 to 4 gives Channel1 to Channel4, so "CH3"
        /// maps to Channel3. Any other trailing digit, such as in "CH5", gives NONE. Without a
        /// trailing digit, a leading 'V' or 'v' gives Math, so "v1" is Channel1 but "vmath" is
        /// Math; everything else and null give NONE.
        /// </summary>
        private WaveformTypeColor ConvertStringToType(string color)
        {
            if (color != null)
            {
                char lastChar = color[color.Length - 1];
                WaveformTypeColor type = WaveformTypeColor.NONE;
                if (Char.IsDigit(lastChar))
                {
                    switch (lastChar)
                    {
                        case '1':
                            type = WaveformTypeColor.Channel1;
                            break;
                        case '2':
                            type = WaveformTypeColor.Channel2;
                            break;
                        case '3':
                            type = WaveformTypeColor.Channel3;
                            break;
                        case '4':
                            type = WaveformTypeColor.Channel4;
                            break;
                    }
                }
                else
                {
                    if (color[0] == 'V' || color[0] == 'v')
                    {
                        type = WaveformTypeColor.Math;
                    }
                    else
                    {
                        type = WaveformTypeColor.NONE;
                    }
                }
                return type;
            }
            else
            {
                return WaveformTypeColor.NONE;
            }
        }
        #endregion
    }
}
