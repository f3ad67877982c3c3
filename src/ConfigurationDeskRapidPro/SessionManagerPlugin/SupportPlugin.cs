/*
 * Serves as the support plugin for one product. It reports relevance by comparing the product's
 * unique name and builds the list of support entries on request. Initialize must run first,
 * because the entry wrappers obtain their services from the provider it stores. Each read of the
 * list re-reads the XML and creates new wrappers, pairing every entry with a wrapper chosen by its
 * Collectable flag and service name.
 */
using System;
using System.Collections.Generic;

using torneTec.ConfigurationDeskRapidPro.SessionManagerPlugin.Product;
using torneTec.ConfigurationDeskRapidPro.SessionManagerPlugin.Support.Dependencies;
using torneTec.ConfigurationDeskRapidPro.SessionManagerPlugin.Support.InstallationSettings;
using torneTec.SessionManagerInterfaces;
using torneTec.SessionManagerInterfaces.Support;

namespace torneTec.ConfigurationDeskRapidPro.SessionManagerPlugin
{
    public class SupportPlugin : ISupportPlugin
    {
        private IServiceProvider supportServices;
        private const string SupportProductName = "ConfigurationDeskRP";

        public bool CollectableWhenInactive
        {
            get { return false; }
        }

        public IEnumerable<SupportCategory> ExcludedCategories
        {
            // A new empty list each time, meaning no category is excluded.
            get { return new List<SupportCategory>(); }
        }

        public bool GetSupportRelevance(IProduct product)
        {
            // Exact, case-sensitive comparison with ConfigurationDeskRP; any other unique name
            // makes the plugin irrelevant for that product.
            return SupportProductName == product.UniqueName;
        }

        public void Initialize(IInstallationSet installationSet, IServiceProvider supportServices)
        {
            if (supportServices == null)
                throw new ArgumentNullException("supportServices");
            // The installation set is not kept; only the provider is needed later.
            this.supportServices = supportServices;
        }

        public IEnumerable<ISupportInformation> SupportInformationList
        {
            get
            {
                List<ISupportInformation> si = new List<ISupportInformation>();
                // A fresh reader on each read means fresh entry objects. This matters because
                // formatting rewrites their paths in place and cannot be repeated on the same
                // object.
                var siReader = new SupportInformationReader();
                var instance = siReader.SiList;

                foreach (var support in instance)
                {
                    if (support.Collectable)
                    {
                        // Service names that match no case, null included, add nothing, and the
                        // entry is skipped without error.
                        switch (support.Service)
                        {
                            case "IDependencyInfoService":
                                si.Add(new DependencyInformationCollectable(support, supportServices));
                                // continue moves to the next entry of the foreach, ending the
                                // switch just as break would.
                                continue;

                            case "IFileListService":
                                si.Add(new FilesInformationCollectable(support, supportServices));
                                continue;

                            case "IRegistryInfoService":
                                // The registry wrapper is built from the entry alone, without the
                                // provider, and is the same type in both branches.
                                var regInfo = new Support.InstallationSettings.RegistryInformation(support);
                                   si.Add(regInfo);
                                continue;
                        }
                    }
                    else
                    {
                        switch (support.Service)
                        {
                            case "IDependencyInfoService":
                                si.Add(new DependencyInformation(support, supportServices));
                                continue;

                            case "IFileListService":
                                si.Add(new FilesInformation(support, supportServices));
                                continue;

                            case "IRegistryInfoService":
                                var regInfo = new Support.InstallationSettings.RegistryInformation(support);
                                si.Add(regInfo);
                                continue;
                        }
                    }
                }

                return si;
            }
        }
    }
}
