/*
 * Locates the product's Python path file for the current OS and checks whether its first line
 * names a given installation's Python directory, which marks that installation as the active one.
 * On Windows the file sits under the Python install directory read from the 64-bit registry view
 * for a fixed Python version. On Linux it is a fixed dist-packages path.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.IO;

namespace torneTec.RealTimeTesting.Utils
{
    public class RttmServerInformation
    {
        internal static string ProductName = "RealTimeTesting";

        //readonly registry values, that are equal for every installation
        internal static string PythonVersion = "3.12";

        /// <summary>
        /// Static initializers run in declaration order, so PythonVersion is already set when this
        /// key name is built.
        /// </summary>
        static string KeyNamePythonInstallPath = string.Format("SOFTWARE\\Python\\PythonCore\\{0}\\InstallPath", PythonVersion);

        internal static string DefaultProgID = "RealTimeTestManagerServer.RealTimeTestManagerServer";

        private static string PTHFileRelativePathWin = Path.Combine("lib", "site-packages", "realtimetesting.pth");
        private static string PTHFileAbsolutePathLx = Path.Combine("/", "usr", "local", "lib", string.Format("python{0}", PythonVersion), "dist-packages", "realtimetesting.pth");


        /// <summary>
        /// Opens the hive in the 64-bit registry view and returns the subkey's default (unnamed)
        /// value as text. If the subkey is missing, it returns an empty string.
        /// </summary>
        public static string Get64BitRegValue(RegistryHive baseKey, string subKey)
        {
            RegistryKey regKey = null;
            string regValue = string.Empty;

            using (RegistryKey localMachine = RegistryKey.OpenBaseKey(baseKey, RegistryView.Registry64))
            {
                regKey = localMachine.OpenSubKey(subKey);
                if (regKey != null)
                {
                    regValue = regKey.GetValue(null).ToString();
                    regKey.Close();
                }
            }

            return regValue;
        }

        internal static string RealTimeTestingPTHFilePath
        {
            get
            {
                string pthFilePath = string.Empty;

                // On any OS other than Linux or Windows, or when the registry lookup finds
                // nothing, the path stays empty, so the File.Exists check below fails.
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    pthFilePath = PTHFileAbsolutePathLx;
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    string pythonInstallDir = Get64BitRegValue(RegistryHive.LocalMachine, KeyNamePythonInstallPath);
                    if (!string.IsNullOrEmpty(pythonInstallDir))
                    {
                        pthFilePath = Path.Combine(pythonInstallDir, PTHFileRelativePathWin);
                    }
                }

                return pthFilePath;
            }
        }

        public static bool IsInstallationSetActive(string ProductRootDirPath)
        {
            //assume this installation is not in the current torneTec context
            bool thisInstallationIsTheCurrent = false;
            string pythonDirPath = string.Empty;

            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Trailing backslashes are trimmed, so C:\RTT\ and C:\RTT both yield
                // C:\RTT\Main\Python. The Linux branch uses lowercase names and trims nothing.
                ProductRootDirPath = ProductRootDirPath.TrimEnd('\\');
                pythonDirPath = Path.Combine(ProductRootDirPath, "Main", "Python");
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                pythonDirPath = Path.Combine(ProductRootDirPath, "main", "python");
            }

            //check first, that the current PTH file exists
            if (File.Exists(RealTimeTestingPTHFilePath))
            {
                // The property is evaluated again here, repeating the registry read. Only the
                // file's first line is compared, as an exact case-sensitive match.
                using (StreamReader PTHfileReader = new StreamReader(RealTimeTestingPTHFilePath))
                {
                    string pythonDirPathInPTHfile = PTHfileReader.ReadLine();
                    if (pythonDirPath == pythonDirPathInPTHfile)
                    {
                        thisInstallationIsTheCurrent = true;
                    }
                }
            }

            return thisInstallationIsTheCurrent;
        }

    }

}
