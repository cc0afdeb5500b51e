/*
 * Pairs a device model with its setup steps. The model is kept as a DeviceSeries.Scope value, and
 * DeviceSeries converts it to and from text each time the string property is read or set. The
 * steps serialize as a "SetupSteps" element of "Step" items.
 */
using System;
using System.Xml.Serialization;

namespace Keysight.STF.Type
{
    public class OnlineStep
    {
        private DeviceSeries.Scope m_Model = DeviceSeries.Scope.Unknown;
        private Step[] m_SetupSteps = null;
        
        public string Model 
        { 
            get { return DeviceSeries.ToString(m_Model); } 
            set { m_Model = DeviceSeries.ToScope(value); }
        }
        
        [XmlArray("SetupSteps")]
        [XmlArrayItem("Step", typeof(Step))]
        public Step[] SetupSteps 
        { 
            get { return m_SetupSteps; } 
            set { m_SetupSteps = value; } 
        }
    }
}
