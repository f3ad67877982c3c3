using torneTec.SessionManager.Interfaces.Exceptions;
using torneTec.SessionManager.Interfaces.Plugins;
using torneTec.TargetLink.SessionManagerPlugin.Properties;
using torneTec.TargetLink.SessionManagerPlugin.Products;
using System;
using System.IO;
using System.Reflection;

namespace torneTec.TargetLink.SessionManagerPlugin
{
    /// <summary>
    /// The implementation of SessionManager plugin for TargetLink.
    /// </summary>
    public class SessionManagerPlugin : IInstallationSet
    {
        #region private fields
        /// <summary>
        /// Holds an instance of the Product: <see cref="Products.TargetLink"/> which defines the product model
        /// that our plugin will be used to manage.
        /// </summary>
        private readonly IProduct productTargetLink;
        #endregion
        #region internal properties
        /// <summary>
        /// Gets the SessionManager associated with this instance.
        /// </summary>
        internal SessionManager.Interfaces.ISessionManager SessionManager { get; private set; }

        /// <summary>
        /// Gets the root directory of the installation set.
        /// </summary>
        internal DirectoryInfo InstallationSetRoot { get; private set; }
        #endregion
        #region public methods
        /// <summary>
        /// Constructor
        /// </summary>
        public SessionManagerPlugin()
        {
            // The product keeps a reference to this plugin and reads InstallationSetRoot from it
            // later, so it must only be used after InitPlugin has run.
            productTargetLink = new Products.TargetLink(this);
        }
     
        /// <summary>
        /// Method to set an instance of the SessionManager to this implementation of plugin.
        /// </summary>
        /// <param name="sessionManager">The SessionManager being associated with this plugin.</param>
        public void InitPlugin(SessionManager.Interfaces.ISessionManager sessionManager)
        {
            // Stored before the path lookup, so the session manager is kept even when the root
            // folder cannot be resolved.
            SessionManager = sessionManager;

            try
            {
                // The plugin assembly is expected two directory levels below the installation set
                // root; any failure resolving it, including a null parent, is reported as one
                // SessionManagerException.
                DirectoryInfo assemblyPath = new FileInfo(Assembly.GetExecutingAssembly().Location).Directory;
                InstallationSetRoot = assemblyPath.Parent.Parent;
            }
            catch (Exception e)
            {
                throw new SessionManagerException(Resources.ErrorInstallationSetFolderInvalid, e);
            }
        }

        /// <summary>
        /// Gets the product by its <see cref="IProduct.UniqueName"/>. This plugin contains only the <see cref="productTargetLink">TargetLink</see>.
        /// </summary>
        /// <param name="uniqueProductName">The UniqueName of the product as defined in the Product</param>
        public IProduct GetProduct(string uniqueProductName)
        {
            // Both the base name and the blockset name map to the same single product instance;
            // any other name, including null, gives null.
            if(uniqueProductName == Resources.UniqueProductNameTLBase)
            {
                return productTargetLink;
            }
            else if(uniqueProductName == Resources.UniqueProductNameTLBS)
            {
                return productTargetLink;
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
