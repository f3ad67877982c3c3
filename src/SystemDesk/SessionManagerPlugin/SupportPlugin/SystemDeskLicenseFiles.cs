namespace torneTec.SystemDesk.SessionManagerPlugin.SupportPlugin
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using torneTec.SessionManagerInterfaces.Support;
    using torneTec.SessionManagerInterfaces.Support.Services;
    using torneTec.SystemDesk.SessionManagerPlugin.Properties;

    /// <summary>
    /// SystemDesk License files under "%AllUsersProfile%\Application Data\torneTec\{Installation GUID}".
    /// </summary>
    internal class SystemDeskLicenseFiles : ISupportInformation, ICollectSupportInformation
    {
        /// <summary>
        /// The wrapping file service.
        /// </summary>
        private readonly IFileListService fileService;

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemDeskLicenseFiles"/> class.
        /// </summary>
        /// <param name="installationGuid">The guid of the installation set instance.</param>
        /// <param name="supportServices">Access to the support services.</param>
        internal SystemDeskLicenseFiles(string installationGuid, IServiceProvider supportServices)
        {
            this.fileService = (IFileListService)supportServices.GetService(typeof(IFileListService));
            string torneTecRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torneTec");
            // The root is CommonApplicationData\torneTec\{installationGuid}.
            this.fileService.RootFolders = new[] { Path.Combine(torneTecRoot, installationGuid) };
            // Only these three extensions are collected.
            this.fileService.SearchPatterns = new[] { "*.dsp", "*.dat", "*.txt" };
            // Only the top-level folder is searched; files in subfolders such as the
            // torneTecInstaller logs are not included here.
            this.fileService.SearchRecursively = false;
        }

        /// <summary>
        /// Gets the category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public SupportCategory Category
        {
            get { return SupportCategory.License; }
        }

        /// <summary>
        /// Gets the name of the display.
        /// </summary>
        /// <value>
        /// The name of the display.
        /// </value>
        public string DisplayName
        {
            get { return Resources.SystemDeskLicenseFilesCaption; }
        }

        /// <summary>
        /// Gets the documentation.
        /// </summary>
        /// <value>
        /// The documentation.
        /// </value>
        public string Documentation
        {
            get { return Resources.SystemDeskLicenseFilesDoc; }
        }

        /// <summary>
        /// Gets a textual representation of this information.
        /// </summary>
        /// <value>
        /// A textual representation of this information.
        /// </value>
        public string DisplayRepresentation
        {
            get
            {
                string displayRepresentation = this.fileService.DisplayRepresentation;
                if (string.IsNullOrEmpty(displayRepresentation))
                {
                    displayRepresentation = Resources.NoFilesInfo;
                }

                return displayRepresentation;
            }
        }

        /// <summary>
        /// Gets the files.
        /// </summary>
        /// <value>
        /// The files.
        /// </value>
        /// <remarks>More file, not found with the search pattern are also collected.</remarks>
        public IEnumerable<string> Files
        {
            get { return this.fileService.Files; }
        }

        /// <summary>
        /// Gets a XML representation of this information.
        /// </summary>
        /// <value>
        /// A XML representation of this information.
        /// </value>
        public string XMLRepresentation
        {
            get
            {
                return this.fileService.XMLRepresentation;
            }
        }

        /// <summary>
        /// Collects the support information.
        /// </summary>
        public void CollectNow()
        {
            this.fileService.CollectNow();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is collected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is collected; otherwise, <c>false</c>.
        /// </value>
        public bool IsCollected
        {
            get { return this.fileService.IsCollected; }
        }
    }
}
