using torneTec.SessionManager.Interfaces.Support;
using System;
using System.Collections.Generic;
using System.IO;
using IFileListService = torneTec.SessionManager.Interfaces.Support.Services.IFileListService;

namespace torneTec.TargetLink.SessionManagerPlugin.Support
{
    /// <summary>
    /// Same layout as LogFiles, but rooted in the per-user local application data folder instead of
    /// common application data.
    /// </summary>
    public class UserSettingsFiles : ISupportInformation
    {
        private readonly IFileListService fileService;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserSettingsFiles"/> class.
        /// </summary>
        internal UserSettingsFiles(IServiceProvider supportServices, string guid)
        {
            // The cast assumes the service provider returns a file list service.
            fileService = (IFileListService)supportServices.GetService(typeof(IFileListService));

            var localAppDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            var guidDir = Path.Combine(localAppDir, "torneTec", guid);
            fileService.RootFolders = new[] { Path.Combine(guidDir, "TargetLink"), Path.Combine(guidDir, "PropertyManager") };
            fileService.SearchPatterns = new[] { "*.*" };
            fileService.SearchRecursively = true;
        }

        /// <summary>
        /// Returns SupportCategory.UserSettings for this info.
        /// </summary>
        public SupportCategory Category
        {
            get { return SupportCategory.UserSettings; }
        }

        /// <summary>
        /// Gets the name identifying this support information.
        /// </summary>
        public string DisplayName
        {
            get { return Properties.Resources.UserSettings_DisplayName; }
        }

        /// <summary>
        /// Gets the additional information about the files.
        /// </summary>
        public string Documentation
        {
            get { return Properties.Resources.UserSettings_Documentation; }
        }

        /// <summary>
        /// Gets the files to collect.
        /// </summary>
        public IEnumerable<string> Files
        {
            get { return fileService.Files; }
        }

        /// <summary>
        /// Gets the displayable representation of the files to collect.
        /// </summary>
        public string DisplayRepresentation
        {
            get {
                string displayString = fileService.DisplayRepresentation;

                // An empty or null listing is shown as the "none" text.
                if (string.IsNullOrEmpty(displayString))
                {
                    displayString = Properties.Resources.NoFilesInfo;
                }

                return displayString;
            }
        }

        /// <summary>
        /// Gets the machine readable representation of the files to collect.
        /// </summary>
        public string XMLRepresentation
        {
            get { return fileService.XMLRepresentation; }
        }
    }
}
