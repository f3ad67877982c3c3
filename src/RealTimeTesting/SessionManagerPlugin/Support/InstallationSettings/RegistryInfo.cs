using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using torneTec.SessionManager.Interfaces.Support;
using torneTec.SessionManager.Interfaces.Support.Services;

namespace torneTec.RealTimeTesting.SessionManagerPlugin.Support.InstallationSettings
{
    /// <summary>
    /// Implements the ISupportInformation interface to respresent a collector/collection processor for registry data 
    /// related to the RTT.
    /// </summary>
    /// <remarks>
    /// Collector/collection processor details:
    ///		Category	: Installation Settings
    /// </remarks>
    class RegistryInfo : ISupportInformation, ICollectSupportInformation
    {
        #region members
        /// <summary>
        /// service that allows the collection of registry information.
        /// </summary>
        private IRegistryInfoService64 registryService;

        /// <summary>
        /// holds the path to the session manager information xml file.
        /// </summary>
        private string supportInformationXmlPath;

        /// <summary>
        /// determines if CollectNow was called already
        /// </summary>
        private bool isCollected = false;

        #endregion

        #region constructor

        /// <summary>
        /// initializes an instance of <see cref="RegistryInfo"/> using the given path and service provider.
        /// </summary>
        /// <param name="informationXmlPath">The installation settings information XML file path as a string.</param>
        /// <param name="supportServices">An IServiceProvider used to collect details about the possibly required services.</param>
        internal RegistryInfo(string informationXmlPath, IServiceProvider supportServices)
        {
            // The service is cast without a null check; a provider lacking IRegistryInfoService64
            // makes reading the representations fail, which results in the NoSettingsInfo text.
            this.registryService = (IRegistryInfoService64)supportServices.GetService(typeof(IRegistryInfoService64));
            this.supportInformationXmlPath = informationXmlPath;
        }

        #endregion

        #region ISupportInformation Members

        /// <summary>
        /// gets <see cref="SupportCategory.InstallationSettings"/> as the category for this collector/collection processor.
        /// </summary>
        public SupportCategory Category
        {
            get
            {
                return SupportCategory.InstallationSettings;
            }
        }

        /// <summary>
        /// gets a localized string representing a display name for this collector/collection processor.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return torneTec.RealTimeTesting.SessionManagerPlugin.Properties.Resources.RegistryInfoCaption;
            }
        }

        /// <summary>
        /// gets a localized string containing information about this collector/collection processor.
        /// </summary>
        public string Documentation
        {
            get
            {
                return torneTec.RealTimeTesting.SessionManagerPlugin.Properties.Resources.RegistryInfoDoc;
            }
        }

        /// <summary>
        /// produces and gets a localized string representing support information in a human readable format.
        /// </summary>
        public string DisplayRepresentation
        {
            get
            {
                return GenerateRegistryInfo(SupportInfoType.sitDisplayRepresentation);
            }
        }


        private string GenerateRegistryInfo(SupportInfoType infoType)
        {
            bool exception = false;
            string registryInfo = string.Empty;
            try
            {
                // read the installation settings from the file xml file
                if (File.Exists(supportInformationXmlPath))
                {
                    XmlDocument infoDoc = new XmlDocument();
                    infoDoc.Load(supportInformationXmlPath);
                    // Each registry group reconfigures the single shared service and reads its
                    // output immediately, so the settings must be set before the representation is
                    // read within the same iteration.
                    foreach (XmlNode childNode in infoDoc.SelectSingleNode("/RttInstallationSettings/InstallationSettings/RegistrySettings").ChildNodes)
                    {
                        // A group without a recognised BaseKey keeps the hive set by the previous
                        // group, or the service default for the first group.
                        if (childNode.Attributes["BaseKey"] != null)
                        {
                            if (childNode.Attributes["BaseKey"].Value.Equals("HKEY_CLASSES_ROOT"))
                            {
                                this.registryService.BaseKey = RegistryHive.ClassesRoot;
                            }
                            else if (childNode.Attributes["BaseKey"].Value.Equals("HKEY_CURRENT_USER"))
                            {
                                this.registryService.BaseKey = RegistryHive.CurrentUser;
                            }
                            else if (childNode.Attributes["BaseKey"].Value.Equals("HKEY_LOCAL_MACHINE"))
                            {
                                this.registryService.BaseKey = RegistryHive.LocalMachine;
                            }
                            else if (childNode.Attributes["BaseKey"].Value.Equals("HKEY_USERS"))
                            {
                                this.registryService.BaseKey = RegistryHive.Users;
                            }
                            else if (childNode.Attributes["BaseKey"].Value.Equals("HKEY_CURRENT_CONFIG"))
                            {
                                this.registryService.BaseKey = RegistryHive.CurrentConfig;
                            }
                        }


                        if (childNode.Attributes["Name"] != null)
                        {
                            // Subkeys are included only when SubKeys is exactly "true"; the flag
                            // is reset for every group so it does not carry over.
                            if (childNode.Attributes["SubKeys"] != null && childNode.Attributes["SubKeys"].Value == "true")
                            {
                                this.registryService.Recursive = true;
                            }
                            else
                            {
                                this.registryService.Recursive = false;
                            }

                            this.registryService.SubKey = string.Format("{0}", childNode.Attributes["Name"].Value.ToString());
                            if (infoType == SupportInfoType.sitDisplayRepresentation)
                            {
                                registryInfo = string.Format("{0}{1}", registryInfo, this.registryService.DisplayRepresentation);
                            }
                            else if (infoType == SupportInfoType.sitXMLRepresentation)
                            {
                                registryInfo = string.Format("{0}{1}", registryInfo, this.registryService.XMLRepresentation);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                exception = true;
            }
            // Both an exception and an empty combined result give the NoSettingsInfo text, so
            // partial output is discarded when a later group fails.
            if (exception || string.IsNullOrEmpty(registryInfo)) registryInfo = torneTec.RealTimeTesting.SessionManagerPlugin.Properties.Resources.NoSettingsInfo;
            return registryInfo;
        }

        /// <summary>
        /// gets an empty list indicating that no file will be produced.
        /// </summary>
        public IEnumerable<string> Files
        {
            get
            {
                return new List<string>();
            }
        }

        /// <summary>
        /// produces and gets a string containing an XML representation of the relevant support information produced 
        /// by this collector/collection processor.
        /// </summary>
        public string XMLRepresentation
        {
            get
            {
                return GenerateRegistryInfo(SupportInfoType.sitXMLRepresentation);
            }
        }

        #endregion

        #region ICollectSupportInformation Members

        /// <summary>
        /// marks the information as collected; the registry data is read when the information is requested.
        /// </summary>
        public void CollectNow()
        {
            // Only the flag is set; the registry is read on each access to DisplayRepresentation
            // or XMLRepresentation.
            isCollected = true;
        }

        /// <summary>
        /// determines, if CollectNow() has already been called.
        /// </summary>
        public bool IsCollected
        {
            get
            {
                return isCollected;
            }
        }

        #endregion
    }
}
