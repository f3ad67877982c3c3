using torneTec.SessionManager.Interfaces.Support;
using System;
using System.Collections.Generic;
using System.IO;
using IFileListService = torneTec.SessionManager.Interfaces.Support.Services.IFileListService;

namespace torneTec.TargetLink.SessionManagerPlugin.Support
{
    /// <summary>
    /// Collects everything under the TargetLink and PropertyManager folders of this installation
    /// set in common application data, recursively and of any file type.
    /// </summary>
    public class LogFiles : ISupportInformation
    {
        private readonly IFileListService fileService;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogFiles"/> class.
        /// </summary>
        internal LogFiles(IServiceProvider supportServices, string guid)
        {
            // The cast assumes the service provider returns a file list service; a missing service
            // fails on the next line when RootFolders is set.
            fileService = (IFileListService)supportServices.GetService(typeof(IFileListService));

            var commonAppDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // For example, with common application data at C:\ProgramData and a guid G, the roots
            // are C:\ProgramData\torneTec\G\TargetLink and ...\PropertyManager.
            var guidDir = Path.Combine(commonAppDir, "torneTec", guid);
            fileService.RootFolders = new[] { Path.Combine(guidDir, "TargetLink"), Path.Combine(guidDir, "PropertyManager") };
            fileService.SearchPatterns = new[] { "*.*" };
            fileService.SearchRecursively = true;
        }

        /// <summary>
        /// Returns SupportCategory.LogFiles for this info.
        /// </summary>
        public SupportCategory Category
        {
            get { return SupportCategory.LogFiles; }
        }

        /// <summary>
        /// Gets the name identifying this support information.
        /// </summary>
        public string DisplayName
        {
            get { return Properties.Resources.LogFiles_DisplayName; }
        }

        /// <summary>
        /// Gets the additional information about the files.
        /// </summary>
        public string Documentation
        {
            get { return Properties.Resources.LogFiles_Documentation; }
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

                // An empty or null listing is shown as the "none" text rather than a blank entry.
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
