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
    public class HelpDeskAccessLogfileProvider : ISupportInformation, ISupportInformationRanking
    {
        private readonly IFileListService fileService;

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpDeskAccessLogfileProvider"/> class.
        /// </summary>
        /// <param name="supportServices">Current support services.</param>
        /// <param name="logDirectory">log directory to use.</param>
        public HelpDeskAccessLogfileProvider(IServiceProvider supportServices, string logDirectory)
        {
            // Separate service instance from the other provider, so the two root folder settings
            // do not overwrite each other.
            this.fileService = (IFileListService)supportServices.GetService(typeof(IFileListService));

            if (!Directory.Exists(logDirectory))
            {
                // A missing or null directory leaves the service unconfigured; Directory.Exists
                // returns false for null.
                return;
            }

            this.fileService.RootFolders = new string[] { logDirectory };
            this.fileService.SearchPatterns = new string[] { "*.log", "*.xml" };
            // Recursive, unlike the other provider, so installer logs in subfolders are also
            // collected.
            this.fileService.SearchRecursively = true;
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
                return Constants.DisplayNameInstallationLogFiles;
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
                    // Fallback so the display text is never empty.
                    s = Constants.DisplayNameInstallationLogFiles;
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
                return true;
            }
        }
    }
}
