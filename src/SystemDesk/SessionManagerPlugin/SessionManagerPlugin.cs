namespace torneTec.SystemDesk.SessionManagerPlugin
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Xml;
    using torneTec.SessionManagerInterfaces;
    using torneTec.SessionManagerInterfaces.Plugins;

    /// <summary>
    /// SystemDesk Session Manager Plugin.
    /// </summary>
    public class SessionManagerPlugin : torneTec.SessionManagerInterfaces.Plugins.IInstallationSet, IActivate
    {
        /// <summary>
        /// The product object.
        /// </summary>
        private SystemDeskProduct sdProduct;

        /// <summary>
        /// Gets configurators that allow settings SystemDesk specific setectable or configurable features with a GUI.
        /// </summary>
        /// <remarks> e.g. SystemDesk specific configurator MaErrorCorrectionControl
        /// <para>
        /// returns List of ICustomConfigurator objects; null if there are no custom configurations.
        /// </para></remarks>
        public IEnumerable<ICustomConfigurator> CustomConfigurations
        {
            // The iterator yields nothing, so callers get an empty sequence, never null, despite
            // what the remarks above say.
            get { yield break; }
        }

        /// <summary>
        /// Session Manager will be able to notify plug-in about certain events.
        /// </summary>
        /// <param name="query">Specific query.</param>
        /// <returns>Requested answer.</returns>
        public object GetInformation(object query)
        {
            return null;
        }

        /// <summary>
        /// Gets the product for the specified unique product name.
        /// </summary>
        /// <param name="uniqueProductName">Unique name of the product.</param>
        /// <returns>The product.</returns>
        /// <remarks>
        /// Session Manager works with products and understands file types.
        /// Through the <c>ProductName</c> it is connected to the products known by the session manager plug-in.
        /// It allows Session Manager to work with the products and e.g. assign file types to them.</remarks>
        public torneTec.SessionManagerInterfaces.Plugins.IProduct GetProduct(string uniqueProductName)
        {
            // The comparison ignores case, so "systemdesk" also matches; a null name simply
            // returns null.
            if ("SystemDesk".Equals(uniqueProductName, StringComparison.InvariantCultureIgnoreCase))
            {
                // Until InitPlugin has run this field is null, so callers get null here too.
                return this.sdProduct;
            }

            return null;
        }

        /// <summary>
        /// Session Manager plug-in entry, the installation set will notify each plug-in directly after loading, thus allowing any preparation tasks to be performed.
        /// </summary>
        /// <param name="sessionManager">Instance of the Session Manager, allowing to access to the session manager services (e.g. logging, product task etc.) .</param>
        public void InitPlugin(ISessionManager sessionManager)
        {
            // The plugin assembly is expected to sit three levels below the product root: root,
            // then the setup info folder, then the plugin folder.
            Assembly pluginAssembly = Assembly.GetAssembly(typeof(SessionManagerPlugin));
            DirectoryInfo pluginRootDir = Directory.GetParent(pluginAssembly.Location);
            DirectoryInfo setupInfoDir = Directory.GetParent(pluginRootDir.ToString());
            // Each GetParent step walks one folder up; if the assembly sits too near the drive
            // root, a parent is null and the next ToString call throws.
            DirectoryInfo sdRootDir = Directory.GetParent(setupInfoDir.ToString());
            string version;
            try
            {
                string infoFolderName = Path.Combine(setupInfoDir.ToString(), "Info");
                string sdVersionFile = Path.Combine(infoFolderName, "InstallationSetInstance.xml");
                XmlDocument doc = new XmlDocument();
                // With no resolver, loading never fetches external DTDs or entities named in the
                // file.
                doc.XmlResolver = null;
                doc.Load(sdVersionFile);
                XmlNode productNode = doc.SelectSingleNode("/InstallationSetInstance/Product");
                if (productNode != null)
                {
                    XmlAttribute versionNode = productNode.Attributes["Version"];
                    // If the Product element has no Version attribute, versionNode is null and the
                    // exception handler below sets the fallback version.
                    version = versionNode.InnerText;
                }
                else
                {
                    // "3.0" is the fallback whenever the file lacks the Product element; a missing
                    // or unreadable file also ends in the same value through the catch.
                    version = "3.0";
                }
            }
            catch (Exception)
            {
                version = "3.0";
            }

            // Every member below reads sdProduct, so InitPlugin must be called before any of them.
            this.sdProduct = new SystemDeskProduct(sdRootDir.ToString(), version);
        }

        /// <summary>
        /// Activates Product in the system environment. It will perform activating tasks e.g. restoring application file associations.
        /// </summary>
        public void Activate()
        {
            this.sdProduct.Activate();
        }

        /// <summary>
        /// Determins whether product can be deactivated by the user. Session manager plug-in will query this method when deactivating a product,
        /// thus allowing to disallow deactivating from the user interface (e.g for important products).
        /// </summary>
        /// <value>
        ///   <c>true</c> if [can user deactivate] otherwise, <c>false</c>.
        /// </value>
        public bool CanUserDeactivate
        {
            get { return this.sdProduct.CanUserDeactivate; }
        }

        /// <summary>
        /// Deactivates the product. It will perform deactivating tasks e.g. restoring application file associations.
        /// </summary>
        public void Deactivate()
        {
            this.sdProduct.Deactivate();
        }

        /// <summary>
        /// Gets names of programs that can act as a server for automation clients.
        /// </summary>
        public IEnumerable<string> DefaultAutomationServer
        {
            get { return this.sdProduct.DefaultAutomationServer; }
        }

        /// <summary>
        /// Gets a list of file associations for the product. Session Manager plug-in can query this property to preserve file associations when default product was changed by an user from application internal user interface.
        /// </summary>
        /// <returns>Enumeration of file extensions</returns>
        public IEnumerable<string> FileAssociations
        {
            get { return this.sdProduct.FileAssociations; }
        }

        /// <summary>
        /// Flag if the product is active.
        /// </summary>
        /// <returns><c>true</c> if active, else false</returns>
        public bool IsActive
        {
            get { return this.sdProduct.IsActive; }
        }

        /// <summary>
        /// Flag if product should have an entry in the start menu.
        /// </summary>
        /// <returns><c>true</c> if product needs a menu entry, else false</returns>
        public bool StartMenuEntry
        {
            get { return this.sdProduct.StartMenuEntry; }
        }
    }
}
