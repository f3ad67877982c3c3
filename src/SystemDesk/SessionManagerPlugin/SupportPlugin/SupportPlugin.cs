namespace torneTec.SystemDesk.SessionManagerPlugin.SupportPlugin
{
    using System;
    using System.Collections.Generic;
    using torneTec.SessionManagerInterfaces;
    using torneTec.SessionManagerInterfaces.Support;
    using torneTec.SessionManagerInterfaces.Support.Services;
    using torneTec.SystemDesk.SessionManagerPlugin.Properties;

    /// <summary>
    /// Plugin for support package.
    /// </summary>
    public class SupportPlugin : ISupportPlugin
    {
        /// <summary>
        /// Identifies the product in the session manager installation set.
        /// </summary>
        private const string SupportProductName = "SystemDesk";

        /// <summary>
        /// The given installation set instance.
        /// </summary>
        private IInstallationSet installationSet;

        /// <summary>
        /// The support services provided by the session manager.
        /// </summary>
        private IServiceProvider supportServices;

        /// <summary>
        /// Gets a value indicating whether this instance is collectable by <c>SessionManager</c>. It depends on <c>ContainsActiveInstanceSpecificInformation</c>.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is collectable by <c>SessionManager</c>; otherwise, <c>false</c>.
        /// </value>
        public bool CollectableWhenInactive
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the excluded categories. Products can add their own categories.
        /// </summary>
        /// <value>
        /// The excluded categories.
        /// </value>
        public IEnumerable<SupportCategory> ExcludedCategories
        {
            get { return new List<SupportCategory>(); }
        }

        /// <summary>
        /// Gets a value indicating whether suppport package is relevant for a product, called by <c>SessionManager</c>.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <returns>
        ///   <c>true</c> if current product does support this product; otherwise, <c>false</c>.
        /// </returns>
        public bool GetSupportRelevance(IProduct product)
        {
            // Unlike GetProduct in the installation plugin, this match is case-sensitive.
            return SupportProductName == product.UniqueName;
        }

        /// <summary>
        /// Initializes the specified support plugin object with installation set and support serivces.
        /// </summary>
        /// <param name="currentInstallationSet">The current installation set.</param>
        /// <param name="supportServices">The support services.</param>
        public void Initialize(IInstallationSet currentInstallationSet, IServiceProvider supportServices)
        {
            if (currentInstallationSet == null || supportServices == null)
            {
                // Both arguments are required; SupportInformationList relies on them being stored.
                throw new ArgumentNullException();
            }

            this.installationSet = currentInstallationSet;
            this.supportServices = supportServices;
        }

        /// <summary>
        /// Gets a list of support information.
        /// </summary>
        /// <value>
        /// The support support information list.
        /// </value>
        public IEnumerable<ISupportInformation> SupportInformationList
        {
            get
            {
                // A new list with new item objects is built on every read; each item configures
                // its own service taken from the provider.
                List<ISupportInformation> list = new List<ISupportInformation>();
                IProduct supportProduct = this.GetSupportProduct();
                // If the installation set has no SystemDesk product, the list is empty.
                if (supportProduct != null)
                {
                    string sdRootDir = supportProduct.RootDirectory;
                    list.Add(new DependencyInfo(sdRootDir, this.supportServices));
                    list.Add(new CommonRegistryInfo(this.supportServices));
                    // Setup data comes from the installation set's root and GUID, while the
                    // dependency and type library data come from the product's own root.
                    list.Add(new SetupConfigFile(this.installationSet.RootDirectory, this.supportServices));
                    list.Add(new SetupLogFiles(this.installationSet.GUID, this.supportServices));
                    list.Add(new SystemDeskTlbFiles(sdRootDir, this.supportServices));
                    list.Add(new SystemDeskLicenseFiles(this.installationSet.GUID, this.supportServices));
                    list.Add(new SystemDeskLogfile(this.supportServices));
                    list.Add(new SystemDeskAllAppDataFiles(this.supportServices));
                    list.Add(new SQLServerLogfiles(this.supportServices));
                }

                return list;
            }
        }

        /// <summary>
        /// Determines whether a specific product id SystemDesk.
        /// </summary>
        /// <returns>
        /// The SystemDesk product object.
        /// </returns>
        private IProduct GetSupportProduct()
        {
            IProduct result = null;
            // Takes the first product whose name matches exactly, with case; returns null if none
            // matches.
            foreach (IProduct product in this.installationSet.Products)
            {
                if (SupportProductName == product.UniqueName)
                {
                    result = product;
                    break;
                }
            }

            return result;
        }
    }
}
