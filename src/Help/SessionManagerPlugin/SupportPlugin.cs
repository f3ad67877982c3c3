using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Help.HelpAbsLayerHelper.Logging;
using torneTec.Help.SessionManagerPlugin.LogfileProvider;
using torneTec.SessionManagerInterfaces;
using torneTec.SessionManagerInterfaces.Support;

namespace torneTec.Help.SessionManagerPlugin
{
    /// <summary>
    /// Ranked support information.
    /// </summary>
    public class SupportPlugin : ISupportPlugin
    {
        /// <summary>
        /// Support data is offered only for the product whose UniqueName equals this constant.
        /// </summary>
        private readonly string supportProductName = Constants.SupportProductName;
        private torneTec.SessionManagerInterfaces.IInstallationSet installationSet;
        private IServiceProvider supportServices;

        /// <summary>
        /// Initializes the instance.
        /// </summary>
        /// <param name="currentInstallationSet">Current InstallationSet.</param>
        /// <param name="currentSupportServices">Current support services.</param>
        public void Initialize(IInstallationSet currentInstallationSet, IServiceProvider currentSupportServices)
        {
            // Both arguments are required because SupportInformationList reads them later without
            // checks.
            if (currentInstallationSet == null)
            {
                throw new ArgumentNullException(nameof(currentInstallationSet));
            }

            if (currentSupportServices == null)
            {
                throw new ArgumentNullException(nameof(currentSupportServices));
            }

            this.installationSet = currentInstallationSet;
            this.supportServices = currentSupportServices;
        }

        /// <summary>
        /// Gets bool value indicating whether plugin has support informations for
        /// given product or not.
        /// </summary>
        /// <param name="product">Product to get support information for.</param>
        /// <returns>True if plugin has information, false otherwise.</returns>
        public bool GetSupportRelevance(IProduct product)
        {
            // Ordinal, case-sensitive comparison; a product with null UniqueName yields false
            // instead of throwing.
            return this.supportProductName == product.UniqueName;
        }

        /// <summary>
        /// Gets the list of support informations the plugin can provide.
        /// </summary>
        public IEnumerable<ISupportInformation> SupportInformationList
        {
            get
            {
                var logs = new List<ISupportInformation>();

                // Both providers are added only when the installation set contains the support
                // product; otherwise the list is empty, never null.
                if (this.GetSupportProduct() != null)
                {
                    // A fresh provider each read, so the log directory reflects the environment at
                    // collection time.
                    var logDirectoryProvider = new LogDirectoryProvider();
                    logs.Add(new CobriliLogfileProvider(this.supportServices));
                    logs.Add(new HelpDeskAccessLogfileProvider(this.supportServices, logDirectoryProvider.LogDirectory));
                }

                return logs;
            }
        }

        /// <summary>
        /// Gets the categories where those support informations should be excluded.
        /// </summary>
        public IEnumerable<SupportCategory> ExcludedCategories => new List<SupportCategory>();

        /// <summary>
        /// Support information should be collected (when true) when product is not (but was) running.
        /// </summary>
        public bool CollectableWhenInactive => true;

        /// <summary>
        /// Gets the <see cref="IProduct" /> object associated with HelpSetStorage.
        /// </summary>
        /// <returns>The associated support object or null if not found.</returns>
        private IProduct GetSupportProduct()
        {
            // Throws if any product has a null UniqueName, because Equals is called on it.
            return this.installationSet.Products.FirstOrDefault(p => p.UniqueName.Equals(this.supportProductName));
        }
    }
}
