namespace torneTec.SystemDesk.SessionManagerPlugin.SupportPlugin
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using torneTec.SessionManagerInterfaces.Support;
    using torneTec.SessionManagerInterfaces.Support.Services;
    using torneTec.SystemDesk.SessionManagerPlugin.Properties;

    /// <summary>
    /// The Setup log files under "%AllUsersProfile%\Application Data\torneTec\{Installation GUID}\torneTecInstaller".
    /// </summary>
    internal class SetupLogFiles : ISupportInformation, ICollectSupportInformation
    {
        /// <summary>
        /// The wrapping file service.
        /// </summary>
        private readonly IFileListService fileService;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetupLogFiles"/> class.
        /// </summary>
        /// <param name="installationGuid">The guid of the installation set instance.</param>
        /// <param name="supportServices">Access to the support services.</param>
        internal SetupLogFiles(string installationGuid, IServiceProvider supportServices)
        {
            this.fileService = (IFileListService)supportServices.GetService(typeof(IFileListService));
            string torneTecRoot = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torneTec");
            // Resulting path: CommonApplicationData\torneTec\{installationGuid}\torneTecInstaller.
            string guidInstallationFolder = Path.Combine(installationGuid, "torneTecInstaller");
            this.fileService.RootFolders = new[] { Path.Combine(torneTecRoot, guidInstallationFolder) };
            // Every file in that folder and its subfolders is collected.
            this.fileService.SearchPatterns = new[] { "*.*" };
            this.fileService.SearchRecursively = true;
        }

        /// <summary>
        /// Gets the category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public SupportCategory Category
        {
            // Setup logs share the Registry category with the setup configuration file.
            get { return SupportCategory.Registry; }
        }

        /// <summary>
        /// Gets the name of the display.
        /// </summary>
        /// <value>
        /// The name of the display.
        /// </value>
        public string DisplayName
        {
            get { return Resources.SetupLogFilesCaption; }
        }

        /// <summary>
        /// Gets the documentation.
        /// </summary>
        /// <value>
        /// The documentation.
        /// </value>
        public string Documentation
        {
            get { return Resources.SetupLogFilesDoc; }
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
