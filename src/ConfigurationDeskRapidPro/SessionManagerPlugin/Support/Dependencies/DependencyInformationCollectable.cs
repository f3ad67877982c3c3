/*
 * Wraps one SupportInformation entry for the support interface and lets the caller trigger and
 * query collection on the dependency service taken from the provider. Construction resolves path
 * placeholders and configures the service's folders, masks and recursion. After that, labels come
 * from the entry and all file data comes from the service. The getters do not collect on their
 * own, so what they return depends on whether CollectNow has run on the service.
 */
using System;
using System.Collections.Generic;

using torneTec.SessionManagerInterfaces;
using torneTec.SessionManagerInterfaces.Support;
using torneTec.SessionManagerInterfaces.Support.Services;

namespace torneTec.ConfigurationDeskRapidPro.SessionManagerPlugin.Support.Dependencies
{
    using torneTec.SessionManagerInterfaces.Exceptions;

    internal class DependencyInformationCollectable : ISupportInformation, ICollectSupportInformation
    {
        private IDependencyInfoService dependencyService;
        private SupportInformation si;

        public DependencyInformationCollectable(SupportInformation si, IServiceProvider supportServices)
        {
            // Paths are resolved in place on the passed entry, which is why each entry object may
            // feed only one wrapper.
            this.si = SupportInformation.FormatFileSupportInformation(si);
            // A provider without this service gives null here, and the following property
            // assignment then throws NullReferenceException.
            dependencyService = (IDependencyInfoService)supportServices.GetService(typeof(IDependencyInfoService));
            dependencyService.RootFolders = this.si.Paths;
            dependencyService.SearchPatterns = this.si.Filemasks;
            dependencyService.SearchRecursively = this.si.Recursive;
        }

        public SupportCategory Category
        {
            get
            {
                // Only the four exact "SupportCategory.*" strings map to a category; anything
                // else, including a missing Category element, gives Unknown.
                switch (si.Category)
                {
                    case "SupportCategory.Dependencies":
                        return SupportCategory.Dependencies;
                    case "SupportCategory.InstallationSettings":
                        return SupportCategory.InstallationSettings;
                    case "SupportCategory.Logging":
                        return SupportCategory.Logging;
                    case "SupportCategory.UserSettings":
                        return SupportCategory.UserSettings;
                    default:
                        return SupportCategory.Unknown;
                }
            }
        }

        public string DisplayName
        {
            get { return si.DisplayName; }
        }

        public string DisplayRepresentation
        {
            get
            {
                var info = dependencyService.DisplayRepresentation;
                // An empty result, for example before any collection, shows the resource text
                // instead.
                if (string.IsNullOrEmpty(info))
                {
                    info = Resources.NoFilesInfo;
                }

                return info;
            }
        }

        public string Documentation
        {
            get { return si.Documentation; }
        }

        public IEnumerable<string> Files
        {
            get
            {
                // When the entry disables the files property, callers get a new empty list and the
                // service is not asked.
                if (si.SupportFilesProperty)
                {
                    return dependencyService.Files;
                }
                else
                {
                    return new List<string>();
                }
            }
        }

        public string XMLRepresentation
        {
            get { return dependencyService.XMLRepresentation;}
        }

        public void CollectNow()
        {
            // Runs the service's collection with the folders, masks and recursion set in the
            // constructor.
            dependencyService.CollectNow();
        }

        public bool IsCollected
        {
            // Reports the service's own state; this class keeps no flag of its own.
            get { return dependencyService.IsCollected; }
        }
    }
}
