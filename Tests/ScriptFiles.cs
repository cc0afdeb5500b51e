using System.IO;
using System.Security.Cryptography;
using System.Text;
using Keysight.STF.Script;

namespace Tests
{
    /// <summary>
    /// Test helper: writes script files encrypted the way Extracter reads them.
    /// </summary>
    public static class ScriptFiles
    {
        /// <summary>
        /// Encrypts every script source of a folder into the target folder, as the build does.
        /// </summary>
        public static void EncryptFolder(string sourceFolder, string targetFolder)
        {
            Directory.CreateDirectory(targetFolder);
            foreach (string source in Directory.GetFiles(sourceFolder))
                WriteEncrypted(Path.Combine(targetFolder, Path.GetFileName(source)), File.ReadAllText(source));
        }

        public static void WriteEncrypted(string path, string xml)
        {
            byte[] key = new UnicodeEncoding().GetBytes(new Extracter().Key.Substring(0, 8));
            using (FileStream file = new FileStream(path, FileMode.Create))
            using (CryptoStream crypto = new CryptoStream(file, new RijndaelManaged().CreateEncryptor(key, key), CryptoStreamMode.Write))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(xml);
                crypto.Write(bytes, 0, bytes.Length);
            }
        }
    }
}
