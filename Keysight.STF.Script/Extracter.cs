using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography;
using Keysight.STF.Type;

namespace Keysight.STF.Script
{
    /// <summary>
    /// Extracter is for extracting encrypted .xml files
    /// </summary>
    public class Extracter
    {
        private const String DEFAULT_KEY = "<DEFAULT_KEY>";
        private String m_key;
        private String m_path;
        /// <summary>
        /// Constructor, initialized with default key and empty path
        /// </summary>
        public Extracter()
        {
            Key = DEFAULT_KEY;
            Path = String.Empty;
        }
        /// <summary>
        /// Constructor, initialized with default key and a specified path
        /// </summary>
        public Extracter(String path)
        {
            Key = DEFAULT_KEY;
            Path = path;
        }
        /// <summary>
        /// Constructor, initialized with a specified key and a specified path
        /// </summary>
        /// <param name="path">directory</param>
        /// <param name="key">key for encrytion</param>
        public Extracter(String path, String key)
        {
            Key = key;
            Path = path;
        }
        /// <summary>
        /// key for encrytion. Get(); Set();
        /// </summary>
        public String Key
        {
            get { return m_key; }
            set { m_key = value; }
        }
        /// <summary>
        /// Directory to extract files. Get(); Set();
        /// </summary>
        public String Path
        {
            get { return m_path; }
            set
            {
                // A null value throws here on value.Length. An empty path stays empty, so files
                // resolve against the current directory. "tests" becomes "tests\", so Path +
                // "app.dat" gives "tests\app.dat".
                if (value.Length > 0 && value[value.Length - 1] != '\\')
                    value += '\\';
                m_path = value;
            }
        }
        /// <summary>
        /// Get an object from a given file.
        /// </summary>
        /// <param name="encrypted">Set ture if the target file was encrypted</param>
        /// <param name="filename">The file name to load</param>
        /// <param name="type">Desired object type</param>
        /// <returns>Loaded object</returns>
        public Object GetObjectFromFile(bool encrypted, String filename, System.Type type)
        {
            return GetObjectFromFile(encrypted, filename, type, null);
        }
        /// <summary>
        /// Get an object from a given file.
        /// </summary>
        /// <param name="encrypted">Set ture if the target file was encrypted</param>
        /// <param name="filename">The file name to load</param>
        /// <param name="type">Desired object type</param>
        /// <param name="extratypes">Extra types to deserialize</param>
        /// <returns>Loaded object</returns>
        public Object GetObjectFromFile(bool encrypted, String filename, System.Type type, System.Type[] extratypes)
        {
            Object loadedObject = null;
            FileStream source = null;
            // A missing file returns null rather than throwing, so callers must check the result.
            if (!File.Exists(Path + filename))
                return null;

            try
            {
                source = new FileStream(Path + filename, FileMode.Open, FileAccess.Read);

                if (encrypted)
                {
                    int i, loopcount;
                    // Forces Key to exactly 8 characters, and UnicodeEncoding then yields 16
                    // bytes, a size Rijndael accepts. For example, "abc" gets "01234" appended and
                    // becomes "abc01234"; a longer key is cut to its first 8 characters.
                    if(Key.Length>8)
                    {
                        // The property itself is overwritten, so later reads of Key return the
                        // 8-character form. Being exactly 8 long, it passes through later calls
                        // unchanged.
                        Key = Key.Substring(0,8);
                    }
                    else
                    {
                        loopcount = 8 - Key.Length;
                        for(i=0; i<loopcount; i++)
                            Key+= i.ToString();
                    }
                    byte[] key = (new UnicodeEncoding()).GetBytes(Key);
                    RijndaelManaged rm = new RijndaelManaged();
                    // Decryption must match the key bytes and settings that produced the file. A
                    // mismatch surfaces as a cryptographic or XML error, which is wrapped below.
                    CryptoStream csDecode = new CryptoStream(source, rm.CreateDecryptor(key, key), CryptoStreamMode.Read);
                    loadedObject = GetObjectFromStream(type, csDecode, extratypes);
                }
                else
                {
                    loadedObject = GetObjectFromStream(type, source, extratypes);
                }
            }
            catch (Exception e)
            {
                throw new STF.Type.ScriptException("Unable to get object from file.", e);
            }
            finally
            {
                if (source != null)
                    source.Close();
            }
            return loadedObject;
        }
        /// <summary>
        /// Get a desired object from a desired stream
        /// </summary>
        /// <param name="type">The desired type</param>
        /// <param name="stream">The desired stream</param>
        /// <param name="extratypes">Extratypes to deserialize</param>
        /// <returns></returns>
        public Object GetObjectFromStream(System.Type type, Stream stream, System.Type[] extratypes)
        {
            XmlSerializer xmlSer;

            // A null extratypes selects the single-type constructor.
            if (extratypes == null)
                xmlSer = new XmlSerializer(type);
            else
                xmlSer = new XmlSerializer(type, extratypes);

            XmlReaderSettings settings = new XmlReaderSettings();
            // Rejecting DTDs and clearing the resolver keeps the reader from fetching external
            // entities or files. A document containing a DOCTYPE fails with XmlException.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            XmlReader reader = XmlReader.Create(stream, settings);

            return xmlSer.Deserialize(reader);
        }
    }
}
