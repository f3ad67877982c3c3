/*
 * Describes one installation-settings support item: the setup.ilg file directly inside the
 * installation set's Setup folder. A file-list service taken from the provider is configured once
 * in the constructor. The list, display and XML properties pass its results through, and the
 * display text falls back to a resource message when the service reports nothing.
 */
using torneTec.SessionManager.Interfaces.Support;
using System;
using System.Collections.Generic;
using IFileListService = torneTec.SessionManager.Interfaces.Support.Services.IFileListService;

namespace torneTec.TargetLink.SessionManagerPlugin.Support.InstallationSettings
{
    class SetupInformationFile : ISupportInformation
    {
        private IFileListService fileService;

        internal SetupInformationFile(string rootDirectory, IServiceProvider supportServices)
        {
            // If the provider has no file-list service, the cast yields null and the next
            // assignment throws NullReferenceException.
            fileService = (IFileListService)supportServices.GetService(typeof(IFileListService));

            // For example, rootDirectory D:\Set gives D:\Set\Setup.
            fileService.RootFolders = new[] { String.Format(@"{0}\Setup", rootDirectory) };
            fileService.SearchPatterns = new[] { "setup.ilg" };
            fileService.SearchRecursively = false;
        }

        public SupportCategory Category
        {
            get { return SupportCategory.InstallSettings; }
        }

        public string DisplayName
        {
            get { return Properties.Resources.SetupInformationFileCaption; }
        }

        public string Documentation
        {
            get { return Properties.Resources.SetupInformationFileDoc; }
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
