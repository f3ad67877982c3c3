/*
 * Describes one installation-settings support item: the instance XML file in the installation
 * set's InstallationSet\Info folder. It finds the file through a file-list service taken from the
 * supplied provider. The constructor configures that service once. Every later property returns a
 * fixed category or resource text, or passes the service's results through, with a placeholder
 * message when the display text is empty.
 */
using torneTec.SessionManager.Interfaces.Support;
using System;
using System.Collections.Generic;
using IFileListService = torneTec.SessionManager.Interfaces.Support.Services.IFileListService;

namespace torneTec.TargetLink.SessionManagerPlugin.Support.InstallationSettings
{
    class SetupConfigFile : ISupportInformation
    {
        private IFileListService fileService;

        internal SetupConfigFile(string rootDirectory, IServiceProvider supportServices)
        {
            fileService = (IFileListService)supportServices.GetService(typeof(IFileListService));

            // With rootDirectory D:\Set, the single searched folder is
            // D:\Set\InstallationSet\Info, and its subfolders are not searched.
            fileService.RootFolders = new[] { String.Format(@"{0}\InstallationSet\Info", rootDirectory) };
            fileService.SearchPatterns = new[] { "InstallationSetInstance.xml" };
            fileService.SearchRecursively = false;
        }

        public SupportCategory Category
        {
            get { return SupportCategory.InstallSettings; }
        }

        public string DisplayName
        {
            get { return Properties.Resources.SetupConfigFileCaption; }
        }

        public string Documentation
        {
            get { return Properties.Resources.SetupConfigFileDoc; }
        }

        public string DisplayRepresentation
        {
            get {
                string displayString = fileService.DisplayRepresentation;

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
