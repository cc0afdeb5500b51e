using System;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Test helper: lays out an app directory from the shipped app sources (PowerAppGUI/app,
    /// copied beside the tests), the script encrypted as the build encrypts it, and the step
    /// libraries in libs/.
    /// </summary>
    public static class ShippedApp
    {
        public static string Create()
        {
            string root = Path.Combine(Path.GetTempPath(), "stf-app-" + Guid.NewGuid().ToString("N"));
            string source = Path.Combine(AppContext.BaseDirectory, "app");
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string relative = file.Substring(source.Length + 1);
                if (relative.StartsWith("tests" + Path.DirectorySeparatorChar))
                    continue;
                string target = Path.Combine(root, relative);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            ScriptFiles.EncryptFolder(Path.Combine(source, "tests"), Path.Combine(root, "tests"));
            Directory.CreateDirectory(Path.Combine(root, "libs"));
            foreach (string library in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "libs"), "*.dll"))
                File.Copy(library, Path.Combine(root, "libs", Path.GetFileName(library)));
            Directory.CreateDirectory(Path.Combine(root, "License"));
            return root;
        }
    }
}
