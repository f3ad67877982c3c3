/*
 * Exposes one product object to the session manager through the installation-set interface. The
 * constructor creates the product once, and every product lookup returns that single instance.
 * InitPlugin later stores the session manager it is given.
 */
using torneTec.SessionManagerInterfaces;
using torneTec.SessionManagerInterfaces.Plugins;
using IInstallationSet = torneTec.SessionManagerInterfaces.Plugins.IInstallationSet;
using IProduct = torneTec.SessionManagerInterfaces.Plugins.IProduct;

using torneTec.ConfigurationDeskRapidPro.SessionManagerPlugin.Product;
using System.Collections.Generic;

namespace torneTec.ConfigurationDeskRapidPro.SessionManagerPlugin
{
    internal class SessionManagerPlugin : IInstallationSet
    {
        internal ISessionManager SessionManager { get; private set; }

        IEnumerable<ICustomConfigurator> IInstallationSet.CustomConfigurations
        {
            // A new empty list is built on each read, so adding to it changes nothing here.
            get { return new List<ICustomConfigurator>(); }
        }

        public Product.ConfigurationDeskRapidPro ConfigurationDeskRapidProProduct { get; }

        public SessionManagerPlugin()
        {
            ConfigurationDeskRapidProProduct = new Product.ConfigurationDeskRapidPro();
        }

        object IInstallationSet.GetInformation(object query)
        {
            return null;
        }

        /// <summary>
        /// The name is not checked: any string, null included, yields the same product created in
        /// the constructor.
        /// </summary>
        IProduct IInstallationSet.GetProduct(string uniqueProductName)
        {
            return ConfigurationDeskRapidProProduct;
        }

        /// <summary>
        /// Until this runs, SessionManager stays null.
        /// </summary>
        public void InitPlugin(ISessionManager sessionManager)
        {
            SessionManager = sessionManager;
        }
    }
}
