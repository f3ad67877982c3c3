/*
 * Connects the RealTimeTesting installation set to the session manager. InitPlugin must run first:
 * it stores the manager and derives the product root directory from the plugin assembly's
 * location, and Activate and IsActive build their paths from that root. Activate finds the server
 * executable for the current OS, throws if it is absent, and then overwrites the shared .pth file
 * with the product's Python folder. GetProduct resolves one product name to a new Product, and the
 * remaining members return fixed answers.
 */
using torneTec.RealTimeTesting.Utils;
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Plugins;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace torneTec.RealTimeTesting.SessionManagerPlugin
{
    public class SessionManagerPlugin : torneTec.SessionManager.Interfaces.Plugins.IInstallationSet, IActivate, IActivateDynamic
    {
        #region Private Properties
        private ISessionManager SessionManager {get; set;}
        private DirectoryInfo ProductRootDirectoryInfo { get; set; }
        #endregion Private Properties

        #region IInstallationSet Members

        public object GetInformation(object query)
        {
            return null;
        }

        public torneTec.SessionManager.Interfaces.Plugins.IProduct GetProduct(string uniqueProductName)
        {
            Product result = null;

            // Only an exact, case-sensitive match with RttmServerInformation.ProductName yields a
            // product; any other name returns null.
            if (uniqueProductName == RttmServerInformation.ProductName)
            {
                result = new Product();
            }

            return result;
        }

        public void InitPlugin(ISessionManager sessionManager)
        {
            this.SessionManager = sessionManager;
            //Get the plugin product root directory, executing assembly is the SessionManagerPlugin.dll.
            //Product root directory is under SessionManagerPlugins\$plugin dirctory
            //eg.\DC\RTT\Src\Plugins\RealTimeTesting\Product\SessionManagerPlugin\RealTimeTesting\Main\SessionManagerPlugins\SessionManagerPlugin\SessionManagerPlugin.dll
            //plugin product root directory: RealTimeTesting
            ProductRootDirectoryInfo = new FileInfo(Assembly.GetExecutingAssembly().Location).Directory.Parent.Parent;
        }


        public void Activate()
        {
            string rttmsExeFilePath = string.Empty;
            // On an OS that is neither Windows nor Linux the path stays empty; File.Exists returns
            // false for an empty string, so Activate throws below.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                rttmsExeFilePath = Path.Combine(ProductRootDirectoryInfo.FullName, @"Main\bin\RealTimeTestManagerServer.exe");
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                // The Linux path uses lower-case folder names and has no .exe suffix.
                rttmsExeFilePath = Path.Combine(ProductRootDirectoryInfo.FullName, @"main/bin/RealTimeTestManagerServer");
            }

            if (!File.Exists(rttmsExeFilePath))
            {
                throw new FileNotFoundException(RealTimeTesting.SessionManagerPlugin.Properties.Resources.RttmsExeNotFoundError, rttmsExeFilePath);
            }

            string RTTPythonPath = string.Empty;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                RTTPythonPath = Path.Combine(ProductRootDirectoryInfo.FullName, @"Main\Python");
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                RTTPythonPath = Path.Combine(ProductRootDirectoryInfo.FullName, @"main/python");
            }

            // Passing false truncates any earlier content, so the file holds exactly this one
            // line; InstallationCheck later trims the file and compares it with the same
            // Main\Python or main/python path.
            using (StreamWriter sw = new StreamWriter(RttmServerInformation.RealTimeTestingPTHFilePath, false))
            {
                sw.WriteLine(RTTPythonPath); //write content same as product python library's pth file content.
            }
        }

        public bool CanUserDeactivate
        {
            get { return false; }
        }

        public void Deactivate()
        {
        }

        public IEnumerable<string> DefaultAutomationServer
        {
            get
            {
                return new List<string> { RttmServerInformation.DefaultProgID };
            }
        }

        public IEnumerable<string> FileAssociations
        {
            get
            {
                return new List<string>();
            }
        }

        public bool IsActive
        {
            get {
                // Active state comes from RttmServerInformation for the product root path and is
                // not held here, so it reflects the current state on every read.
                return RttmServerInformation.IsInstallationSetActive(ProductRootDirectoryInfo.FullName);
            }
        }

        public bool StartMenuEntry
        {
            get
            {
                return false;
            }
        }

        private bool IsRTTInstallationStandard()
        {
            if(File.Exists(Path.Combine(ProductRootDirectoryInfo.FullName, @"Main\bin\RealTimeTestManager.exe")))
            {
                return true;
            }
            return false;
        }
        #endregion

        #region IActivateDynamic Members

        /// <summary>
        /// Dynamic activation is always allowed and deactivation never is, matching
        /// CanUserDeactivate.
        /// </summary>
        public bool CanActivate()
        {
            return true;
        }

        public bool CanDeactivate()
        {
            return false;
        }
        #endregion
    }
}
