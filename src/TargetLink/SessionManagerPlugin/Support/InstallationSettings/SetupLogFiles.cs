/*
 * Describes the installer's log folder for one installation set as an installation-settings
 * support item. The constructor points a file-list service from the provider at a per-installation
 * folder under the machine-wide application data directory, keyed by installationGUID, and asks
 * for every file in that folder and its subfolders. The remaining properties return a fixed
 * category and resource texts, or pass the service's file list, display text and XML through.
 */
using torneTec.SessionManager.Interfaces.Support;
using System;
using System.Collections.Generic;
using IFileListService = torneTec.SessionManager.Interfaces.Support.Services.IFileListService;

namespace torneTec.TargetLink.SessionManagerPlugin.Support.InstallationSettings
{
    class SetupLogFiles : ISupportInformation
    {
        private IFileListService fileService;

        internal SetupLogFiles(string installationGUID, IServiceProvider supportServices)
        {
            fileService = (IFileListService)supportServices.GetService(typeof(IFileListService));

            // This path uses a different vendor folder name from LogFiles; for example, with
            // C:\ProgramData and guid G it is C:\ProgramData\torneTec\G\torneTecInstaller.
            fileService.RootFolders = new[] { String.Format(@"{0}\torneTec\{1}\torneTecInstaller", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), installationGUID) };
            fileService.SearchPatterns = new[] { "*.*" };
            // Recursive search applies the *.* pattern to every subfolder below the root as well.
            fileService.SearchRecursively = true;
        }

        public SupportCategory Category
        {
            get { return SupportCategory.InstallSettings; }
        }

        public string DisplayName
        {
            get { return Properties.Resources.SetupLogFilesCaption; }
        }

        public string Documentation
        {
            get { return Properties.Resources.SetupLogFilesDoc; }
        }

        public string DisplayRepresentation
        {
            get {
                string displayString = fileService.DisplayRepresentation;

                // A null or empty display text is replaced by the shared no-files message.
                if (string.IsNullOrEmpty(displayString))
                {
                    displayString = Properties.Resources.NoFilesInfo;
                }

                return displayString;
            }
        }

        public IEnumerable<string> Files
        {
            get { return fileService.Files; }
        }

        public string XMLRepresentation
        {
            get { return fileService.XMLRepresentation; }
        }
    }
}
