using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using Keysight.STF.Type;

namespace Keysight.STF.Script
{
    /// <summary>
    /// AssemblyLoader is the class that performs loading assembly files
    /// </summary>
    public class AssemblyLoader
    {
        private String m_Directory;              // Directory that collected .dll files
        private List<System.Type> m_CustomStepTypes;    // Loaded Custom Step Types
        /// <summary>
        /// Directory that collected .dll files. Get();
        /// </summary>
        public String Directory
        {
            get { return m_Directory; }
            set { m_Directory = value; }
        }
        /// <summary>
        /// Loaded Custom Step Types in a System.Type[] array . Get();
        /// </summary>
        public System.Type[] CustomStepTypes
        {
            // Returns a copy, so callers cannot change the loaded list, and types loaded later do
            // not appear in arrays already handed out.
            get { return m_CustomStepTypes.ToArray(); }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="directory">Directory to load assemblies</param>
        public AssemblyLoader(String directory)
        {
            m_Directory = directory;
            m_CustomStepTypes = new List<System.Type>();
        }
        /// <summary>
        /// Load all assemblies(files end with .dll) in given directory 
        /// </summary>
        public void LoadAssemblies()
        {
            // A missing directory is an error rather than an empty result. An existing directory
            // with no .dll files leaves the list unchanged.
            if (System.IO.Directory.Exists(m_Directory))
            {
                try
                {
                    String[] filenames = System.IO.Directory.GetFiles(m_Directory, "*.dll");
                    Assembly dll;
                    // The first failing file stops the scan, but types from files read before it
                    // stay in m_CustomStepTypes. Calling this again appends every type a second
                    // time.
                    foreach (String filename in filenames)
                    {
                        dll = Assembly.LoadFile(filename);
                        if (dll != null)
                        {
                            m_CustomStepTypes.AddRange(LoadCustomStepTypes(dll));
                        }
                    }
                }
                catch (Exception e)
                {
                    // This also covers GetTypes failures, so callers only ever see ScriptException
                    // from here.
                    throw new ScriptException("Unable to load assembly", e);
                }
            }
            else
            {
                throw new ScriptException("No such directory to load assembiles: " + m_Directory);
            }
        }
        /// <summary>
        /// Load Custom Step Types in given Assembly
        /// </summary>
        /// <param name="dll">Given Assembly</param>
        /// <returns>Custom Step Types in an Assembly</returns>
        private System.Type[] LoadCustomStepTypes(Assembly dll)
        {
            List<System.Type> stepTypes = new List<System.Type>();
            // GetTypes fails for the whole assembly if any one type cannot be loaded; the caller
            // wraps that failure.
            System.Type[] allTypes = dll.GetTypes();                               // Get all classes
            foreach (System.Type type in allTypes)
            {
                // Step and ConfigsAddin themselves are excluded, while indirect subclasses count.
                // ScriptManager hands this result to XmlSerializer as extra types so test and user
                // config files can hold these derived classes.
                if (type.IsSubclassOf(typeof(Step)) || type.IsSubclassOf(typeof(ConfigsAddin))) // If the class is Step derived, add to list
                {
                    stepTypes.Add(type);
                }
            }
            return stepTypes.ToArray();
        }
        /// <summary>
        /// Load Custom Steps in an assembly from specified filename. A user can
        /// specify an aboslute path or just a filename. In the case of just a
        /// filename, the directory name from the property Directory is used.
        /// For example, the absolute path of an assembly would be: MyDir\MyAsm.dll.
        /// Of course, MyDir is just a placeholder for real directory name.
        /// Likewise, the name of the module (under .NET Framework) must be 
        /// the name of the file name.
        /// </summary>
        /// <param name="filename">Specified the file name (*.dll) to load</param>
        /// <returns>Custom Step Types in an assembly</returns>
        public System.Type[] LoadCustomStepFromAssembly(string filename)
        {
            // Resolves against the libs directory held in Directory.
            return LoadCustomStepFromAssembly(filename, Directory);
        }
        /// <summary>
        /// Load Custom Steps in an assembly from specified directory and filename
        /// </summary>
        /// <param name="filename">Specified the file name (*.dll) to load</param>
        /// <param name="directory">Specified the directory (end without "\")</param>
        /// <returns>Custom Step Types in an assembly</returns>
        public System.Type[] LoadCustomStepFromAssembly(string filename, string directory)
        {
            System.Type[] stepTypes = null;

            if (System.IO.Directory.Exists(directory))
            {
                // The directory must not end in a backslash: "libs" and "MySteps.dll" give
                // "libs\MySteps.dll".
                if (File.Exists(directory + @"\" + filename))
                {
                    try
                    {
                        Assembly dll = Assembly.LoadFile(directory + @"\" + filename);
                        if (dll != null)
                        {
                            // Types found here are only returned and are not added to
                            // CustomStepTypes.
                            stepTypes = LoadCustomStepTypes(dll);
                        }
                    }
                    catch (Exception e)
                    {
                        throw new ScriptException("Unable to load asembly", e);
                    }
                }
                else
                {
                    throw new ScriptException("No such assembly to load: " + filename);
                }
            }
            else
            {
                throw new ScriptException("No such directory to load assembly: " + directory);
            }
            return stepTypes;
        }
    }
}
