/*
 * Exposes Windows registry settings as one support information entry for the session manager. The
 * constructor reformats the given support information, which also yields a base key name, and
 * builds an extended registry service from that hive and the supplied paths. Display and XML text
 * are read from that service on every access. The name and documentation come from the reformatted
 * information, and the category is mapped from its text.
 */
using torneTec.ConfigurationDeskRapidPro.SessionManagerPlugin.Support.Service;
using torneTec.SessionManagerInterfaces.Support;
using torneTec.SessionManagerInterfaces.Support.Services;
using System;
using System.Collections.Generic;

namespace torneTec.ConfigurationDeskRapidPro.SessionManagerPlugin.Support.InstallationSettings
{
    /// <summary>
    /// Implementation for the access to the relevant Windows registry entries for the subsection "Installation Settings".
    /// Note: The related "Header" (parent) entries to the given IInstallationSettings path are displayed, too.
    /// </summary>
    internal class RegistryInformation : ISupportInformation
    {
        private readonly IRegistryInfoService registryService;
        private readonly SupportInformation supportInformation;
        private readonly string baseKey;

        public RegistryInformation(SupportInformation si)
        {
            // The base key is assigned through the out parameter here, so it is only available
            // once this call has returned.
            supportInformation = SupportInformation.FormatRegistrySupportInformation(si, out baseKey);

            // The hive test is an exact, case-sensitive match: only "HKLM" selects the local
            // machine, and anything else, such as "hklm", selects the current user. The paths are
            // joined with semicolons, so paths "A" and "B" become the root key "A;B".
            registryService = new RegistryInfoServiceExtended()
            {
                BaseKey = baseKey.Equals("HKLM") ? Microsoft.Win32.Registry.LocalMachine : Microsoft.Win32.Registry.CurrentUser,
                RootKey = string.Join(";", si.Paths)
            };
        }

        public SupportCategory Category
        {
            get
            {
                SupportCategory category;

                // The text must include the "SupportCategory." prefix; a bare value such as
                // "Logging" falls through to Other.
                switch (supportInformation.Category)
                {
                    case "SupportCategory.Dependencies":
                        category = SupportCategory.Dependencies;
                        break;
                    case "SupportCategory.Logging":
                        category = SupportCategory.Logging;
                        break;
                    case "SupportCategory.UserSettings":
                        category = SupportCategory.UserSettings;
                        break;
                    case "SupportCategory.InstallationSettings":
                        category = SupportCategory.InstallationSettings;
                        break;
                    default:
                        category = SupportCategory.Other;
                        break;
                }

                return category;
            }
        }
        public string DisplayName
        {
            get
            {
                return supportInformation.DisplayName;
            }
        }
        public string DisplayRepresentation
        {
            get
            {
                string displayRepresentation = registryService.DisplayRepresentation;
                // A null or empty result from the service is replaced by a localized notice, so
                // the entry does not appear blank.
                if (String.IsNullOrEmpty(displayRepresentation))
                {
                    displayRepresentation = Resources.NoSettingsInfo;
                }
                return displayRepresentation;
            }
        }
        public string Documentation
        {
            get
            {
                return supportInformation.Documentation;
            }
        }
        public IEnumerable<string> Files
        {
            get
            {
                // No files belong to this entry; a fresh empty list is returned on each read.
                return new List<string>();
            }
        }
        public string XMLRepresentation
        {
            get
            {
                // Unlike the display text, no fallback is applied here, so an empty result is
                // passed through unchanged.
                return registryService.XMLRepresentation;
            }
        }
    }
}
