using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Exceptions;
using torneTec.SessionManager.Interfaces.Plugins;
using torneTec.TargetLink.SessionManagerPlugin.Properties;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using IProduct = torneTec.SessionManager.Interfaces.Plugins.IProduct;

namespace torneTec.TargetLink.SessionManagerPlugin.Products
{
    /// <summary>
    /// Startup is allowed exactly when the rejection reason is empty; a null reason throws when
    /// CanStart is read.
    /// </summary>
    class ProductStartupInfo : IProductStartupInfo
    {
        private string startupRejectionReason;

        public ProductStartupInfo(string startupRejectionReason)
        {
            this.startupRejectionReason = startupRejectionReason;
        }

        public bool CanStart
        {
            get { return startupRejectionReason.Length == 0; }
        }

        public string StartupRejectionReason
        {
            get { return startupRejectionReason; }
        }

        public override string ToString()
        {
            return startupRejectionReason;
        }
    }

    /// <summary>
    /// This class represents torneTec TargetLink by defining the 
    /// most important things like the installation options available
    /// to the administrator. For this plugin, TargetLink doesn't have
    /// "configurations" to it (for e.g. TargetLink Base Package, TargetLink Blockset).
    /// </summary>
    class TargetLink : IProduct, IMatlabDependentProduct
    {
        /// <summary>
        /// Gets the SessionManagerPlugin
        /// </summary>
        private SessionManagerPlugin SessionManagerPlugin { get; set; }

        /// <summary>
        /// Constructor for TargetLink product
        /// </summary>
        public TargetLink(SessionManagerPlugin plugin)
        {
            this.SessionManagerPlugin = plugin;
        }

        /// <summary>
        /// This method checks if the TargetLink can be started and why
        /// it cannot if that is the case.
        /// </summary>
        public IProductStartupInfo CanStart
        {
            // TargetLink is never blocked from starting, because the reason is always empty.
            get { return new ProductStartupInfo(string.Empty); }
        }

        /// <summary>
        /// Gets information about TargetLink. Because there is no additional
        /// information this method will always return null.
        /// </summary>
        public object GetInformation(object query)
        {
            return null;
        }

        /// <summary>
        /// Informs the SessionManager of the currently running state of
        /// TargetLink. For this plugin we are going to check the running 
        /// processes by enumerating through all processes and return true
        /// if there's a match.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                // Matches any of the three tool process names whose main module lies under the
                // installation set root, so tools from other installation sets are ignored.
                bool _isRunning = Process.GetProcesses().FirstOrDefault(
                    p => (p.ProcessName == "DsddMan" || p.ProcessName == "DsddComp" || p.ProcessName == "TlPreferencesEditor") && 
                    p.MainModule.FileName.StartsWith(this.SessionManagerPlugin.InstallationSetRoot.FullName + Path.DirectorySeparatorChar)) != null;
                return _isRunning;
            }
        }

        /// <summary>
        /// Gets the folder containing the local installation of MATLAB
        /// </summary>
        /// <exception cref="SessionManagerException">Whenever the Local "installation" of MATLAB doesn't exist</exception>
        public string GetProductConfigurationFolder()
        {
            string matlabFolder = string.Empty;
            // For example, a root of C:\X gives C:\X\Matlab\Local; the folder must already exist.
            string matlabFolderPath = SessionManagerPlugin.InstallationSetRoot.FullName + @"\Matlab\Local";

            // A missing folder is an error rather than an empty result, so callers never receive
            // the empty initial value.
            if (Directory.Exists(matlabFolderPath))
                matlabFolder = matlabFolderPath;
            else
                throw new SessionManagerException(string.Format(Resources.ErrorMatlabLocalMissing, matlabFolderPath));

            return matlabFolder;
        }
    }
}
