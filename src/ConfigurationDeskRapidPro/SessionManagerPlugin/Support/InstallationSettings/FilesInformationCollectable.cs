/*
 * Wraps one SupportInformation entry for the support interface on top of the file-list service and
 * adds explicit collection control. Construction resolves path placeholders and sets the service's
 * folders, masks and recursion. The display getter collects by itself on each read, while the file
 * list and XML text depend on an earlier CollectNow or display read. IsCollected mirrors the
 * service.
 */
using System;
using System.Collections.Generic;

using torneTec.SessionManagerInterfaces;
using torneTec.SessionManagerInterfaces.Support;
using torneTec.SessionManagerInterfaces.Support.Services;

namespace torneTec.ConfigurationDeskRapidPro.SessionManagerPlugin.Support.InstallationSettings
{
    using torneTec.SessionManagerInterfaces.Exceptions;

    internal class FilesInformationCollectable : ISupportInformation, ICollectSupportInformation
    {
        private IFileListService fileService;
        private SupportInformation si;

        internal FilesInformationCollectable(SupportInformation si, IServiceProvider supportServices)
        {
            // The formatter changes the entry's paths in place and returns the same instance, so
            // one entry object can back only one wrapper.
            this.si = SupportInformation.FormatFileSupportInformation(si);
            // A null result from the provider makes the next assignment throw
            // NullReferenceException.
            fileService = (IFileListService)supportServices.GetService(typeof(IFileListService));
            // The parameter and the field are one object, so these are already the resolved paths.
            fileService.RootFolders = si.Paths;
            fileService.SearchPatterns = si.Filemasks;
            fileService.SearchRecursively = si.Recursive;
        }

        public SupportCategory Category
        {
            get
            {
                // Exact string match on the XML category; unrecognised or absent text falls to
                // Unknown.
                switch (si.Category)
                {
                    case "SupportCategory.Dependencies":
                        return SupportCategory.Dependencies;
                    case "SupportCategory.InstallationSettings":
                        return SupportCategory.InstallationSettings;
                    case "SupportCategory.Logging":
                        return SupportCategory.Logging;
                    case "SupportCategory.UserSettings":
                        return SupportCategory.UserSettings;
                    default:
                        return SupportCategory.Unknown;
                }
            }
        }

        public string DisplayName
        {
            get { return si.DisplayName; }
        }

        public string DisplayRepresentation
        {
            get
            {
                // Collects again before building the text, whether or not CollectNow was called
                // earlier, so each read repeats the work.
                fileService.CollectNow();
                var info = fileService.DisplayRepresentation;
                if (string.IsNullOrEmpty(info))
                {
                    info = Resources.NoFilesInfo;
                }

                return info;
            }
        }

        public string Documentation
        {
            get { return si.Documentation; }
        }

        public IEnumerable<string> Files
        {
            get
            {
                // If SupportFilesProperty is false, a new empty list is returned instead of the
                // service's files.
                if (si.SupportFilesProperty)
                {
                    return fileService.Files;
                }
                else
                {
                    return new List<string>();
                }
            }
        }

        public string XMLRepresentation
        {
            // Returned unchanged, with no substitute for empty output.
            get { return fileService.XMLRepresentation;}
        }

        public void CollectNow()
        {
            // Forwards to the service, which uses the folders and masks set at construction.
            fileService.CollectNow();
        }

        public bool IsCollected
        {
            // Reflects the service's state; no separate flag is kept here.
            get { return fileService.IsCollected; }
        }
    }
}
