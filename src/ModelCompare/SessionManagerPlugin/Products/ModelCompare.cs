/*
 * Reports this product's state to the session manager. Startup is never rejected, because the
 * startup info is built with an empty rejection reason, which makes its CanStart true. The
 * configuration folder and the running check both depend on the installation-set root held by the
 * owning plugin. That root is only set in InitPlugin, so InitPlugin must run before these members
 * are used.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using torneTec.ModelCompare.SessionManagerPlugin;
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Exceptions;
using torneTec.SessionManager.Interfaces.Plugins;
using IProduct = torneTec.SessionManager.Interfaces.Plugins.IProduct;

namespace torneTec.ModelCompare.SessionManagerPlugin.Products
{
    /// <summary>
    /// Implements the interfaces <see cref="IProduct" /> and <see cref="IMatlabDependentProduct"/>. Is required and called by the session manager via the session manager plugin library interface.
    /// </summary>
    internal class ModelCompare : IProduct, IMatlabDependentProduct
    {
        /// <summary>
        /// The owning plugin is read on every call rather than copied, so the root that InitPlugin
        /// sets later is picked up here.
        /// </summary>
        private SessionManagerPlugin SessionManagerPlugin { get; set; }

        public ModelCompare(SessionManagerPlugin plugin)
        {
            SessionManagerPlugin = plugin;
        }

        /// <inheritdoc />
        public IProductStartupInfo CanStart => new ProductStartupInfo(string.Empty);

        /// <inheritdoc />
        public string GetProductConfigurationFolder()
        {
            // The result only receives the path when the folder exists, so a successful call
            // returns exactly that single path.
            string currentConfigurationFolders = string.Empty;
            // The path is joined with a literal backslash, so a root of C:\Sets\A gives
            // C:\Sets\A\Matlab\Config.
            var modelCompareConfigPath = SessionManagerPlugin.InstallationSetRoot.FullName + "\\Matlab\\Config";

            if (Directory.Exists(modelCompareConfigPath))
            {
                currentConfigurationFolders += modelCompareConfigPath;
            }
            else
            {
                // A missing folder is reported as an exception carrying the checked path, never as
                // an empty result.
                throw new SessionManagerException(string.Format(CultureInfo.InvariantCulture, Resources.ErrorMatlabLocalMissing, modelCompareConfigPath));
            }

            return currentConfigurationFolders;
        }

        /// <inheritdoc />
        public bool IsRunning => Process.GetProcesses().FirstOrDefault(p => (p.ProcessName == "ModelCompare_W" || p.ProcessName == "ModelCompare") && p.MainModule?.FileName.StartsWith(SessionManagerPlugin.InstallationSetRoot.FullName + Path.DirectorySeparatorChar) == true) != null;
    }
}
