/*
 * Entry point that the session manager calls. The constructor creates the one product instance and
 * passes the plugin to it, so the product can later read the root. InitPlugin stores the session
 * manager and derives the installation-set root from the assembly location. GetProduct hands out
 * that product only for the matching unique name.
 */
using System;
using System.IO;
using System.Reflection;
using torneTec.ModelCompare.SessionManagerPlugin.Products;
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Exceptions;
using torneTec.SessionManager.Interfaces.Plugins;
using IInstallationSet = torneTec.SessionManager.Interfaces.Plugins.IInstallationSet;
using IProduct = torneTec.SessionManager.Interfaces.Plugins.IProduct;

namespace torneTec.ModelCompare.SessionManagerPlugin
{
    /// <summary>
    /// Implements the interface <see cref="IInstallationSet"/>. Is required and called by the session manager via the session manager plugin library interface.
    /// </summary>
    public class SessionManagerPlugin : IInstallationSet
    {
        private readonly IProduct productModelCompare;

        internal DirectoryInfo InstallationSetRoot { get; private set; }

        public SessionManagerPlugin()
        {
            // The product is created once here, and every matching GetProduct call returns this
            // same instance.
            productModelCompare = new Products.ModelCompare(this);
        }

        internal ISessionManager SessionManager { get; private set; }

        /// <inheritdoc />
        public void InitPlugin(ISessionManager sessionManager)
        {
            SessionManager = sessionManager;

            try
            {
                // The root is two levels above the folder holding this assembly, so
                // C:\Sets\A\bin\x64\Plugin.dll gives C:\Sets\A. If a Parent is missing near a
                // drive root, the failure is caught below.
                InstallationSetRoot = new FileInfo(Assembly.GetExecutingAssembly().Location).Directory.Parent.Parent;
            }
            catch (Exception e)
            {
                // Any failure while resolving the root is rethrown as a SessionManagerException,
                // with the original exception kept as the inner exception.
                throw new SessionManagerException(Resources.ErrorInstallationSetFolderInvalid, e);
            }
        }

        /// <inheritdoc />
        public IProduct GetProduct(string uniqueProductName)
        {
            // Any other name, including null, returns null instead of throwing.
            return uniqueProductName == Resources.UniqueProductName ? productModelCompare : null;
        }
    }
}
