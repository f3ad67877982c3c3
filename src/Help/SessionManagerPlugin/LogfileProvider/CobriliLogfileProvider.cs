using System;
using System.Collections.Generic;
using System.IO;
using torneTec.SessionManagerInterfaces.Support;
using torneTec.SessionManagerInterfaces.Support.Services;

namespace torneTec.Help.SessionManagerPlugin.LogfileProvider
{
    /// <summary>
    /// Ranked support information (not in resources).
    /// </summary>
    public class CobriliLogfileProvider : ISupportInformation, ISupportInformationRanking
    {
        private readonly IFileListService fileService;

        /// <summary>
        /// Initializes a new instance of the <see cref="CobriliLogfileProvider"/> class.
        /// </summary>
        /// <param name="supportServices">Current support services.</param>
        public CobriliLogfileProvider(IServiceProvider supportServices)
        {
            // Each provider asks for its own file list service; if the service is not registered
            // the cast yields null and every later member fails.
            this.fileService = (IFileListService)supportServices.GetService(typeof(IFileListService));

            // The common application data folder is used as the base directory.
            var programDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

            var path = Path.Combine(programDataFolder, Constants.CobriliLogFileDirectoryFragment);

            if (!Directory.Exists(path))
            {
                // When the directory is missing the file service is left unconfigured, so Files
                // reports whatever the service returns by default.
                return;
            }

            this.fileService.RootFolders = new string[] { path };
            // Only top-level .log files; subfolders are skipped.
            this.fileService.SearchPatterns = new string[] { "*.log" };
            this.fileService.SearchRecursively = false;
        }

        /// <summary>
        /// Gets the category of support information.
        /// </summary>
        public SupportCategory Category
        {
            get
            {
                return SupportCategory.Logfile;
            }
        }

        /// <summary>
        /// Gets the display name of this support information.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return Constants.DisplayNameLogFiles;
            }
        }

        /// <summary>
        /// Gets the technical description for this support information.
        /// </summary>
        public string Documentation
        {
            get
            {
                return Constants.Documentation;
            }
        }

        /// <summary>
        /// Gets the description of the represented files for this support information.
        /// </summary>
        public string DisplayRepresentation
        {
            get
            {
                var s = this.fileService.DisplayRepresentation;
                if (string.IsNullOrEmpty(s))
                {
                    // Fallback when the service has no description, so the display text is never
                    // empty.
                    s = Constants.DisplayNameLogFiles;
                }

                return s;
            }
        }

        /// <summary>
        /// Gets the enumerable of the logging files with full path.
        /// </summary>
        public IEnumerable<string> Files
        {
            get
            {
                return this.fileService.Files;
            }
        }

        /// <summary>
        /// Gets the XML representation string of collection data.
        /// </summary>
        public string XMLRepresentation
        {
            get
            {
                return this.fileService.XMLRepresentation;
            }
        }

        /// <summary>
        /// True indicates that the information form part of the product configuration information,
        /// otherwise this information is optional user content.
        /// </summary>
        public bool IsBasicInformation
        {
            get
            {
                // Marks these logs as configuration information rather than optional user content.
                return true;
            }
        }
    }
}
