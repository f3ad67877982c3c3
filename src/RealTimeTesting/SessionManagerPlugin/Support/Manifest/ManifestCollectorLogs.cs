using System;
using System.Collections.Generic;
using torneTec.SessionManager.Interfaces.Support;
using torneTec.SessionManager.Interfaces.Support.Services;

namespace torneTec.RealTimeTesting.SessionManagerPlugin.Support.Manifest
{
    /// <summary>
    /// Implements the ISupportInformation interface representing the data collector/collection processor
    /// for the manifest collector logs.
    /// </summary>
    /// <remarks>
    /// Collector/collection processor details:
    ///		Category	: Application Security
    ///		Display name: Manifest Collector Logs
    /// </remarks>
    class ManifestCollectorLogs : ISupportInformation, ICollectSupportInformation
    {
        #region members
        
        /// <summary>
        /// service needed to determine the path of the manifest collector log files.
        /// </summary>
        private IManifestLogFileListService logFileService;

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
        /// Initializes an instance of <see cref="ManifestCollectorLogs"/> using the given path and service provider.
        /// </summary>
        /// <param name="informationXmlPath">The installation settings information XML file path as a string.</param>
        /// <param name="versionRootDir">The version root directory as a string.</param>
        /// <param name="globalRootDir">The global installation directory as a string.</param>
        /// <param name="supportServices">An IServiceProvider used to collect details about the possibly required services.</param>
        internal ManifestCollectorLogs(string informationXmlPath, string versionRootDir, string globalRootDir, IServiceProvider supportServices)
        {
            // The service is cast without a null check; a missing IManifestLogFileListService
            // makes every later member throw.
            this.logFileService = (IManifestLogFileListService)supportServices.GetService(typeof(IManifestLogFileListService));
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
            get { return torneTec.RealTimeTesting.SessionManagerPlugin.Properties.Resources.ManifestCollectorLogsCaption; }
        }

        /// <summary>
        /// gets a localized string containing information about this collector/collection processor.
        /// </summary>
        public string Documentation
        {
            get { return torneTec.RealTimeTesting.SessionManagerPlugin.Properties.Resources.ManifestCollectorLogsDoc; }
        }

        /// <summary>
        /// produces and gets a localized string representing support information in a human readable format.
        /// </summary>
        public string DisplayRepresentation
        {
            get
            {
                // An empty or null service result is replaced with the localized "no files" text.
                string disp = this.logFileService.DisplayRepresentation;
                if (string.IsNullOrEmpty(disp))
                    disp = torneTec.RealTimeTesting.SessionManagerPlugin.Properties.Resources.NoFilesInfo;

                return disp;
            }
        }

        /// <summary>
        /// gets the collection of files produced by this collector/collection processor.
        /// </summary>
        public IEnumerable<string> Files
        {
            get { return logFileService.Files; }
        }

        /// <summary>
        /// produces and gets a string containing an XML representation of the relevant support
        /// information produced by this collector/collection processor.
        /// </summary>
        public string XMLRepresentation
        {
            get { return logFileService.XMLRepresentation; }
        }

        #endregion

        #region ICollectSupportInformation Members

        /// <summary>
        /// executes the collection process of manifest collector log files to make the collected data available 
        /// (e.g. for display representation).
        /// </summary>
        public void CollectNow()
        {
            // Read possible manifest collector log file locations from the settings file:
            // first check if the given path exists, if it doesn't exist, don't be as strict as usual and ignore it.
            List<string> manifestCollectorLogPaths = new List<string>();
            // Unlike the manifest collector, no search patterns are set here, so the service's own
            // default pattern decides which log files are found.
            List<string> rootFolders = new List<string>();

            // Determine manifest collector log file locations from information stored in xml file
            try
            {
                if (System.IO.File.Exists(supportInformationXmlPath) == true)
                {
                    // read the installation settings from the file xml file
                    System.Xml.XmlDocument infoDoc = new System.Xml.XmlDocument();
                    infoDoc.Load(this.supportInformationXmlPath);
                    // A missing ManifestCollectorLogFiles element throws on enumeration and is
                    // swallowed, leaving only the two default root folders.
                    foreach (System.Xml.XmlNode manifestFileNode in infoDoc.SelectSingleNode("/RttInstallationSettings/Manifests/ManifestCollectorLogFiles"))
                    {
                        if (manifestFileNode.Name == "ManifestCollectorLogFile")
                        {
                            // set path to version or global depending on the information from the xml file
                            if (manifestFileNode.Attributes["Path"] != null)
                            {
                                // A Path attribute other than "Version" or "Global" drops the
                                // entry, while an entry without a Path attribute uses its inner
                                // text as a complete path.
                                if (manifestFileNode.Attributes["Path"].Value.Equals("Version"))
                                {
                                    manifestCollectorLogPaths.Add(System.IO.Path.Combine(this.versionRootDirectory, manifestFileNode.InnerXml));
                                }
                                else if (manifestFileNode.Attributes["Path"].Value.Equals("Global"))
                                {
                                    manifestCollectorLogPaths.Add(System.IO.Path.Combine(this.globalRootDirectory, manifestFileNode.InnerXml));
                                }
                            }
                            else
                            {
                                manifestCollectorLogPaths.Add(manifestFileNode.InnerXml);
                            }
                        }
                    }
                }
            }
            catch (Exception) { }

            // The parents of both the version and global roots are always scanned, even if they
            // are the same directory or do not exist.
            rootFolders.Add(System.IO.Path.GetDirectoryName(versionRootDirectory));
            rootFolders.Add(System.IO.Path.GetDirectoryName(globalRootDirectory));

            foreach (string manifestCollectorLogPath in manifestCollectorLogPaths)
            {
                bool addRootFolder = true;
                string rootFolder = System.IO.Path.GetDirectoryName(manifestCollectorLogPath);
                foreach (string existingRootFolder in rootFolders)
                {
                    // Only existing, not yet listed directories of configured log files are added;
                    // the file names themselves are not used.
                    if (existingRootFolder == rootFolder || System.IO.Directory.Exists(rootFolder) == false)
                    {
                        addRootFolder = false;
                    }
                }

                if (addRootFolder)
                {
                    rootFolders.Add(rootFolder);
                }
            }

            this.logFileService.RootFolders = rootFolders.ToArray();
            // Subdirectories of the root folders are not searched.
            this.logFileService.SearchRecursively = false;

            // now start the collection of the information
            this.logFileService.CollectNow();
        }

        /// <summary>
        /// determines, if CollectNow() has already been called.
        /// </summary>
        public bool IsCollected
        {
            get { return this.logFileService.IsCollected; }
        }

        #endregion
    }
}
