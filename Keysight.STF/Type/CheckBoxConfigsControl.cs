/*
 * Models a checkbox setting as a numeric config whose offered values are the texts "0.0" and
 * "1.0"; the Checked flag is stored on its own and is not tied to those values here.
 */
using System.Windows.Forms;

namespace Keysight.STF.Type
{
    public class CheckBoxConfigsControl : ConfigsControl
    {
        private bool m_Checked = false;

        public CheckBoxConfigsControl()
        {
            m_Type = ConfigsControlVarType.Numeric;
        }

        public bool Checked
        {
            get { return m_Checked; }
            set { m_Checked = value; }
        }

        public override string[] PossibleAcceptableValues()
        {
            string[] returnValue = new string[2];

            returnValue[0] = "0.0";
            returnValue[1] = "1.0";

            return returnValue;
        }
    }
}
