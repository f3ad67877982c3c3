/*
 * Decides which diagnostic file sets are offered for an installation set. Initialize must run
 * first, because the list and the product lookup read the stored installation set and service
 * provider. Each read of SupportInformationList builds a fresh list. It holds five items (logs,
 * user settings, the setup information file, the instance configuration file and the installer
 * logs), or none when no product in the set has the base product's unique name.
 */
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Support;
using torneTec.SessionManager.Interfaces.Support.Services;
using torneTec.TargetLink.SessionManagerPlugin.Properties;
using torneTec.TargetLink.SessionManagerPlugin.Support.InstallationSettings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace torneTec.TargetLink.SessionManagerPlugin.Support
{
    /// <summary>
    /// Offers log, user-settings and installation-settings support information only for installation
    /// sets that contain the base TargetLink product.
    /// </summary>
    public class SupportPlugin : ISupportPlugin
    {
        private IInstallationSet installationSet;
        private IServiceProvider supportServices;
        private string supportProductName = Resources.UniqueProductNameTLBase;

        public void Initialize(IInstallationSet currentInstallationSet, IServiceProvider supportServices)
        {
            if (currentInstallationSet == null || supportServices == null)
            {
                // Both arguments are checked together, so the exception names neither parameter.
                throw new ArgumentNullException();
            }
            installationSet = currentInstallationSet;
            this.supportServices = supportServices;
        }

        public bool GetSupportRelevance(IProduct product)
        {
            // A null product throws here; otherwise only an exact, case-sensitive match with the
            // base product name counts as relevant.
            return product.UniqueName == supportProductName;
        }

        public IEnumerable<ISupportInformation> SupportInformationList
        {
            get
            {
                List<ISupportInformation> suppInfoList = new List<ISupportInformation>();

                // only add support information if TargetLink belongs to installation set
                if (GetSupportProduct() != null)
                {
                    suppInfoList.Add(new LogFiles(supportServices, installationSet.GUID));
                    suppInfoList.Add(new UserSettingsFiles(supportServices, installationSet.GUID));
                    suppInfoList.Add(new SetupInformationFile(installationSet.RootDirectory, supportServices));
                    suppInfoList.Add(new SetupConfigFile(installationSet.RootDirectory, supportServices));
                    suppInfoList.Add(new SetupLogFiles(installationSet.GUID, supportServices));
                }

                return suppInfoList;
            }
        }

        public IEnumerable<SupportCategory> ExcludedCategories
        {
            // A new list holding only UserSettings is created on every read.
            get { return new List<SupportCategory> { SupportCategory.UserSettings }; }
        }

        public bool CollectableWhenInactive
        {
            get { return true; }
        }

        /// <summary>
        /// Helper method to get TargetLink product from installation set
        /// </summary>
        /// <returns>TargetLink product of installation set</returns>
        private IProduct GetSupportProduct()
        {
            // Returns the first product whose UniqueName equals the base name, or null when none
            // matches, including when the set has no products.
            return installationSet.Products.FirstOrDefault(product => supportProductName == product.UniqueName);
        }
    }
}
