using System;
using System.Collections.Generic;
using torneTec.SessionManager.Interfaces.Support;
using torneTec.SessionManager.Interfaces.Support.Services;

namespace torneTec.RealTimeTesting.SessionManagerPlugin.Support.Manifest
{
    /// <summary>
    /// Implements the ISupportInformation interface representing the data collector/collection processor
    /// for the executable manifest files.
    /// </summary>
    /// <remarks>
    /// Collector/collection processor details:
    ///		Category	: Application Security
    ///		Display name: Executable Manifests
    /// </remarks>
    class ExecutableManifests : ISupportInformation, ICollectSupportInformation
    {
        #region members

        /// <summary>
        /// service needed for the collection of manifest resource information.
        /// </summary>
        private IManifestResourceInfoService resourceService;

        /// <summary>
        /// holds the path to the session manager information xml file.
        /// </summary>
        private string supportInformationXmlPath;

        /// <summary>
        /// holds the path to the version folder.
        /// </summary>
        private string versionRootDirectory;

        /// <summary>
        /// holds the path to the global folder.
        /// </summary>
        private string globalRootDirectory;

        #endregion

        #region constructor

        /// <summary>
        /// initializes an instance of <see cref="ExecutableManifests"/> using the given path and service provider.
        /// </summary>
        /// <param name="informationXmlPath">The installation settings information XML file path as a string.</param>
        /// <param name="versionRootDir">The version root directory as a string.</param>
        /// <param name="globalRootDir">The global installation directory as a string.</param>
        /// <param name="supportServices">An IServiceProvider used to collect details about the possibly required services.</param>
        internal ExecutableManifests(string informationXmlPath, string versionRootDir, string globalRootDir, IServiceProvider supportServices)
        {
            // The service is cast without a null check, so a provider without
            // IManifestResourceInfoService makes every later member throw a
            // NullReferenceException.
            this.resourceService = (IManifestResourceInfoService)supportServices.GetService(typeof(IManifestResourceInfoService));
            this.supportInformationXmlPath = informationXmlPath;
            this.versionRootDirectory = versionRootDir;
            this.globalRootDirectory = globalRootDir;
        }

        #endregion

        #region ISupportInformation Members

        /// <summary>
        /// gets <see cref="SupportCategory.ApplicationSecurity"/> as the category for this collector/collection processor.
        /// </summary>
        public SupportCategory Category
        {
            get { return SupportCategory.ApplicationSecurity; }
        }

        /// <summary>
        /// gets a localized string representing a display name for this collector/collection processor.
        /// </summary>
        public string DisplayName
        {
            get { return torneTec.RealTimeTesting.SessionManagerPlugin.Properties.Resources.ExecutableManifestsCaption; }
        }

        /// <summary>
        /// gets a localized string containing information about this collector/collection processor.
        /// </summary>
        public string Documentation
        {
            get { return torneTec.RealTimeTesting.SessionManagerPlugin.Properties.Resources.ExecutableManifestsDoc; }
        }

        /// <summary>
        /// produces and gets a localized string representing support information in a human readable format.
        /// </summary>
        public string DisplayRepresentation
        {
            get
            {
                // An empty or null result from the service is replaced with the localized "no
                // manifests" text; XMLRepresentation passes the service result through unchanged.
                string disp = this.resourceService.DisplayRepresentation;
                if (string.IsNullOrEmpty(disp))
                    disp = torneTec.RealTimeTesting.SessionManagerPlugin.Properties.Resources.NoManifestsInfo;

                return disp;
            }
        }

        /// <summary>
        /// gets an empty list indicating that no file will be produced.
        /// </summary>
        public IEnumerable<string> Files
        {
            get { return new List<string>(); }
        }

        /// <summary>
        /// produces and gets a string containing an XML representation of the relevant support
        /// information produced by this collector/collection processor.
        /// </summary>
        public string XMLRepresentation
        {
            get { return this.resourceService.XMLRepresentation; }
        }

        #endregion

        #region ICollectSupportInformation Members

        /// <summary>
        /// executes the collection process of executable manifest files to make the collected data available 
        /// (e.g. for display representation).
        /// </summary>
        public void CollectNow()
        {
            // Read possible manifest file locations from the settings file:
            // first check if the given path exists, if it doesn't exist, don't be as strict as usual and ignore it.
            List<string> manifestPaths = new List<string>();
            // rootFolders holds distinct directories to scan, and searchPatterns holds one file
            // name pattern per configured manifest entry.
            List<string> rootFolders = new List<string>();
            List<string> searchPatterns = new List<string>();

            // Determine manifest resources file names/locations from information stored in xml file
            try
            {
                if (System.IO.File.Exists(supportInformationXmlPath) == true)
                {
                    // read the installation settings from the file xml file
                    System.Xml.XmlDocument infoDoc = new System.Xml.XmlDocument();
                    infoDoc.Load(this.supportInformationXmlPath);
                    // Iterating the node itself enumerates its children; a missing element gives
                    // null, which throws and is swallowed, leaving only the version root's parent
                    // folder to scan.
                    foreach (System.Xml.XmlNode manifestFileNode in infoDoc.SelectSingleNode("/RttInstallationSettings/Manifests/ExecutableManifests"))
                    {
                        if (manifestFileNode.Name == "ExecutableManifest")
                        {
                            // set path to version or global folder depending on the information from the xml file
                            if (manifestFileNode.Attributes["Path"] != null)
                            {
                                // A Path attribute other than "Version" or "Global" drops the
                                // entry entirely, while an entry without any Path attribute uses
                                // the inner text as a complete path.
                                if (manifestFileNode.Attributes["Path"].Value.Equals("Version"))
                                {
                                    manifestPaths.Add(System.IO.Path.Combine(this.versionRootDirectory, manifestFileNode.InnerXml));
                                }
                                else if (manifestFileNode.Attributes["Path"].Value.Equals("Global"))
                                {
                                    manifestPaths.Add(System.IO.Path.Combine(this.globalRootDirectory, manifestFileNode.InnerXml));
                                }
                            }
                            else
                            {
                                manifestPaths.Add(manifestFileNode.InnerXml);
                            }
                        }
                    }
                }
            }
            catch (Exception) { }

            // Add the actual version root directory to the collection, in which the
            // Real-Time Testing installation files where placed.
            rootFolders.Add(System.IO.Path.GetDirectoryName(this.versionRootDirectory));

            foreach (string manifestFilePath in manifestPaths)
            {
                bool addRootFolder = true;
                string rootFolder = System.IO.Path.GetDirectoryName(manifestFilePath);
                foreach (string existingRootFolder in rootFolders)
                {
                    // A folder is added only if it exists and is not yet listed; its search
                    // pattern is still added in any case, so patterns apply across all root
                    // folders.
                    if (existingRootFolder == rootFolder || System.IO.Directory.Exists(rootFolder) == false)
                    {
                        addRootFolder = false;
                    }
                }

                if (addRootFolder)
                {
                    rootFolders.Add(rootFolder);
                }

                // Add  search pattern for the current manifest file
                searchPatterns.Add(System.IO.Path.GetFileName(manifestFilePath));
            }

            this.resourceService.RootFolders = rootFolders.ToArray();
            this.resourceService.SearchPatterns = searchPatterns.ToArray();
            // Only the listed folders themselves are searched, not their subdirectories.
            this.resourceService.SearchRecursively = false;

            // now start the manifest information collection
            this.resourceService.CollectNow();
        }

        /// <summary>
        /// determines, if <see cref="CollectNow"/> has already been called.
        /// </summary>
        public bool IsCollected
        {
            // Collection state is owned by the service, so this reports true only after the
            // service's CollectNow has run.
            get { return this.resourceService.IsCollected; }
        }

        #endregion
    }
}
