using System;
using System.Collections.Generic;
using System.IO;
using torneTec.SessionManager.Interfaces.Support;
using torneTec.SessionManager.Interfaces.Support.Services;

namespace torneTec.RealTimeTesting.SessionManagerPlugin.Support.InstallationSettings
{
    /// <summary>
    /// Implements the ISupportInformation interface representing the data collector/collection processor
    /// for the RTT setup configuration files.
    /// </summary>
    /// <remarks>
    /// Collector/collection processor details:
    ///		Category	: Installation settings
    /// </remarks>
    class SetupConfigFiles : ISupportInformation
    {
        #region members

        /// <summary>
        /// service needed for the collection of setup configuration file information.
        /// </summary>
        private IFileListService fileService;

        #endregion

        #region constructor

        /// <summary>
        /// initializes an instance of <see cref="SetupConfigFiles"/> using the given paths and service provider.
        /// </summary>
        /// <param name="versionRootDirectory">The version root directory as a string.</param>
        /// <param name="globalRootDirectory">The global installation directory as a string.</param>
        /// <param name="torneTecProgramFilesDirectory">The torneTec program files root directory as a string.</param>
        /// <param name="GUID">The installation instance identifier as a string.</param>
        /// <param name="supportServices">An IServiceProvider used to collect details about the possibly required services.</param>
        internal SetupConfigFiles(string versionRootDirectory, string globalRootDirectory, string torneTecProgramFilesDirectory, string GUID, IServiceProvider supportServices)
        {
            // The service is configured once in the constructor; this class has no CollectNow, so
            // searching is left to the service when its output is read.
            this.fileService = (IFileListService)supportServices.GetService(typeof(IFileListService));
            // Setup files are searched in the version's InstallationSet\Info folder, the global
            // root, and the common application data folder for this installation instance, e.g.
            // "<CommonAppData>\torneTec\<GUID>\RealTimeTesting"; Path.Combine throws if GUID is
            // null.
            this.fileService.RootFolders = new string[]{Path.Combine(versionRootDirectory, "InstallationSet", "Info"),
                                                        globalRootDirectory,
                                                        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torneTec", GUID, "RealTimeTesting")
                                                       };
            // Only files named exactly InstallationSetInstance.xml directly inside those folders
            // are reported, since the search is not recursive.
            this.fileService.SearchPatterns = new string[] {"InstallationSetInstance.xml"};
            this.fileService.SearchRecursively = false;
        }

        #endregion


        #region ISupportInformation Members

        /// <summary>
        /// gets <see cref="SupportCategory.InstallationSettings"/> as the category for this collector/collection processor.
        /// </summary>
        public SupportCategory Category
        {
            get { return SupportCategory.InstallationSettings; }
        }

        /// <summary>
        /// gets a localized string representing a display name for this collector/collection processor.
        /// </summary>
        public string DisplayName
        {
            get { return torneTec.RealTimeTesting.SessionManagerPlugin.Properties.Resources.SetupConfigFileCaption; }
        }

        /// <summary>
        /// gets a localized string containing information about this collector/collection processor.
        /// </summary>
        public string Documentation
        {
            get { return torneTec.RealTimeTesting.SessionManagerPlugin.Properties.Resources.SetupConfigFileDoc; }
        }

        /// <summary>
        /// produces and gets a localized string representing support information in a human readable format.
        /// </summary>
        public string DisplayRepresentation
        {
            get
            {
                // An empty or null service result is replaced with the localized "no files" text.
                string disp = this.fileService.DisplayRepresentation;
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
            get { return fileService.Files; }
        }

        /// <summary>
        /// produces and gets a string containing an XML representation of the relevant support
        /// information produced by this collector/collection processor.
        /// </summary>
        public string XMLRepresentation
        {
            get { return fileService.XMLRepresentation; }
        }

        #endregion
    }
}
