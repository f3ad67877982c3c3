namespace torneTec.SystemDesk.SessionManagerPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using torneTec.SessionManagerInterfaces;
    using torneTec.SessionManagerInterfaces.Plugins;
    using Microsoft.Win32;

    /// <summary>
    /// SystemDesk product.
    /// </summary>
    public class SystemDeskProduct : torneTec.SessionManagerInterfaces.Plugins.IProduct, IActivate, IRestoreToFactorySettings
    {
        /// <summary>
        /// The SystemDesk.exe
        /// </summary>
        private readonly string systemDeskExe;

        /// <summary>
        /// The installed version
        /// </summary>
        private readonly string version;

        /// <summary>
        /// The SystemDesk protocol handler handlder
        /// </summary>
        private readonly string protocolHandlerExe;

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemDeskProduct"/> class.
        /// </summary>
        /// <param name="sdRootDir">The full path of the SystemDesk root directory</param>
        /// <param name="version">The version ID of SystemDesk</param>
        internal SystemDeskProduct(string sdRootDir, string version)
        {
            // The executables are only joined into paths here; whether they exist is not checked
            // until they are started.
            this.version = version;
            string binDirPath = Path.Combine(sdRootDir, "Bin");
            this.systemDeskExe = Path.Combine(binDirPath, "SystemDesk.exe");
            this.protocolHandlerExe = Path.Combine(binDirPath, "SystemDeskProtocolHandler.exe");
        }

        /// <summary>
        /// Gets a value indicating whether this instance can start.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can start; otherwise, <c>false</c>.
        /// </value>
        public IProductStartupInfo CanStart
        {
            get
            {
                if (this.IsRunning)
                {
                    // Any non-empty reason makes the startup info report that the product cannot
                    // start.
                    return new SystemDeskProductStartupInfo("SystemDesk is already running");
                }

                return new SystemDeskProductStartupInfo(string.Empty);
            }
        }

        /// <summary>
        /// Gets any information exposed by this product.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Any information exposed by this product.</returns>
        public object GetInformation(object query)
        {
            return null;
        }

        /// <summary>
        /// Flag if SystemDesk is running.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                // This matches any process named SystemDesk, including one from another
                // installation, so a different copy also blocks startup.
                Process[] processes = Process.GetProcessesByName("SystemDesk");
                return processes.Length > 0;
            }
        }

        /// <summary>
        /// Activates the product. It will perform activating task e.g. restoring file associations.
        /// </summary>
        public void Activate()
        {
            // The main executable registers first and must exit before the protocol handler
            // registers, so the two registrations never overlap.
            Process sd = Process.Start(this.systemDeskExe, "-register");
            sd.WaitForExit();
            sd.Dispose();
            Process ph = Process.Start(this.protocolHandlerExe, "-register");
            ph.WaitForExit();
            ph.Dispose();
        }

        /// <summary>
        /// Gets a value indicating whether this instance can user deactivate.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can user deactivate; otherwise, <c>false</c>.
        /// </value>
        public bool CanUserDeactivate
        {
            get { return true; }
        }

        /// <summary>
        /// Deactivates the product. It will perform deactivating tasks e.g. restoring file associations.
        /// </summary>
        public void Deactivate()
        {
            // Unregistering runs in the same order as Activate, and each step waits for the
            // previous process to exit.
            Process sd = Process.Start(this.systemDeskExe, "-unregister");
            sd.WaitForExit();
            sd.Dispose();
            Process ph = Process.Start(this.protocolHandlerExe, "-unregister");
            ph.WaitForExit();
            ph.Dispose();
        }

        /// <summary>
        /// Gets a list of programs ProgId's to acts as a server for automation clients.
        /// </summary>
        /// <value>
        /// The default automation servers.
        /// </value>
        public IEnumerable<string> DefaultAutomationServer
        {
            get
            {
                yield return "SystemDesk.Application";
            }
        }

        /// <summary>
        /// Gets the file associations.
        /// </summary>
        /// <value>
        /// The file associations.
        /// </value>
        public IEnumerable<string> FileAssociations
        {
            get
            {
                yield return ".sdp";
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is active.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is active; otherwise, <c>false</c>.
        /// </value>
        public bool IsActive
        {
            // The product counts as active only when the registered LocalServer32 path equals this
            // installation's executable path, ignoring case. An empty or null registered path
            // never matches.
            get { return this.systemDeskExe.Equals(this.GetActiveSystemDeskPath(), StringComparison.InvariantCultureIgnoreCase); }
        }

        /// <summary>
        /// Gets the full path of the Out of process server, which is used by the automation client.
        /// </summary>
        /// <returns>
        /// The full path of the Out Of Process server.
        /// </returns>
        private string GetActiveSystemDeskPath()
        {
            // Resolves the ProgID to its CLSID, then reads that class's out-of-process server
            // path.
            RegistryKey productKey = Registry.ClassesRoot.OpenSubKey("SystemDesk.Application\\CLSID");
            if (productKey == null)
            {
                return string.Empty;
            }

            // The default value of the CLSID key holds the class GUID, used below to build the
            // path CLSID\{guid}\LocalServer32.
            string productGUID = (string)productKey.GetValue(string.Empty);
            productKey.Close();
            string subKeyPath = string.Format("CLSID\\{0}\\LocalServer32", productGUID);
            RegistryKey oopServerKey = Registry.ClassesRoot.OpenSubKey(subKeyPath);
            if (oopServerKey == null)
            {
                return string.Empty;
            }

            // A quoted path or one with arguments will not equal the plain exe path in IsActive.
            string path = (string)oopServerKey.GetValue(string.Empty);
            oopServerKey.Close();
            return path;
        }

        /// <summary>
        /// Gets a value indicating whether this instance start menu entry.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance start menu entry; otherwise, <c>false</c>.
        /// </value>
        public bool StartMenuEntry
        {
            get { return false; }
        }

        /// <summary>
        /// Resets the product to its factory settings.
        /// </summary>
        public void Reset()
        {
            Process sd = Process.Start(this.systemDeskExe, "-reset");
            sd.WaitForExit();
            sd.Dispose();
        }
    }
}
