/*
 * Describes a text-valued setting chosen through a file browser: the file type's extension and
 * display name, a default file name, an optional extra button with a tool item to run, an expected
 * path for that tool, and two flags about how it gets its arguments. The class only stores these
 * values and acts on none of them. Its acceptable values are free user input or the default file
 * name.
 */
using System;
using System.Windows.Forms;

namespace Keysight.STF.Type
{
    public class FileBrowserConfigsControl : ConfigsControl
    {
        private string m_FileTypeExt = null;
        private string m_FileTypeName = null;
        private string m_ButtonName = null;
        private ToolItem m_ToolItem = null;
        private string m_ExpectedFilePath = null;
        private string m_DefaultFileName = "";
        private bool m_UseToolItemArgs = false;
        private bool m_UseFilePathAsArg = false;

        public string FileTypeExt
        {
            get { return m_FileTypeExt; }
            set { m_FileTypeExt = value; }
        }       
        
        public string FileTypeName 
        { 
            get {return m_FileTypeName; } 
            set {m_FileTypeName = value; }
        }               
        
        public string DefaultFileName 
        { 
            get {return m_DefaultFileName; } 
            set {m_DefaultFileName = value; }
        }               
        
        public string ButtonName 
        { 
            get {return m_ButtonName; } 
            set {m_ButtonName = value; } 
        }               
        
        public ToolItem Execute 
        { 
            get {return m_ToolItem; } 
            set {m_ToolItem = value; } 
        }               
        
        public string ExpectedExecuteFilePath 
        { 
            get {return m_ExpectedFilePath; } 
            set {m_ExpectedFilePath = value; } 
        }
        
        public bool UseToolItemArgs
        {
            get { return m_UseToolItemArgs; }
            set { m_UseToolItemArgs = value; }
        }
        public bool UseFilePathAsArg
        {
            get { return m_UseFilePathAsArg; }
            set { m_UseFilePathAsArg = value; }
        }
        /// <summary>
        /// True as soon as any button name is set, even an empty one; only null means there is no
        /// extra button.
        /// </summary>
        public bool GotSpecialButton
        {
            get {                            
                if (m_ButtonName != null)
                    return true;
                return false; 
            }
        }

        public FileBrowserConfigsControl()
        {
            // Alpha marks the value as text, unlike the numeric checkbox control.
            m_Type = ConfigsControlVarType.Alpha;
        }

        /// <summary>
        /// Returns two entries: the base class's user-input marker first, then DefaultFileName.
        /// That name is read at call time, so a later change to it shows up in the next call.
        /// </summary>
        public override string[] PossibleAcceptableValues()
        {
            string[] returnValue = new string[2];

            returnValue[0] = ACCEPT_USER_INPUT_STR;
            returnValue[1] = DefaultFileName;

            return returnValue;
        }
    }
}
