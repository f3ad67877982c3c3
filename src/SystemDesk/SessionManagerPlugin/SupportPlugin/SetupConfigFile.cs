namespace torneTec.SystemDesk.SessionManagerPlugin.SupportPlugin
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using torneTec.SessionManagerInterfaces.Support;
    using torneTec.SessionManagerInterfaces.Support.Services;
    using torneTec.SystemDesk.SessionManagerPlugin.Properties;

    /// <summary>
    /// The XML file representing the InstallationSetInstance.xml.
    /// </summary>
    internal class SetupConfigFile : ISupportInformation, ICollectSupportInformation
    {
        /// <summary>
        /// The wrapping file service.
        /// </summary>
        private readonly IFileListService fileService;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetupConfigFile"/> class.
        /// </summary>
        /// <param name="rootDirectory">The SystemDesk root directory.</param>
        /// <param name="supportServices">Access to the support services.</param>
        internal SetupConfigFile(string rootDirectory, IServiceProvider supportServices)
        {
            this.fileService = (IFileListService)supportServices.GetService(typeof(IFileListService));
            // The search root is the InstallationSet folder under the installation set root, not
            // the product root.
            this.fileService.RootFolders = new[] { Path.Combine(rootDirectory, "InstallationSet") };
            this.fileService.SearchPatterns = new[] { "InstallationSetInstance.xml" };
            // The search is recursive, so every InstallationSetInstance.xml found below the root
            // is collected.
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
            // This file is listed under the Registry category, as are the setup log files.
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
            get { return Resources.SetupConfigFileCaption; }
        }

        /// <summary>
        /// Gets the documentation.
        /// </summary>
        /// <value>
        /// The documentation.
        /// </value>
        public string Documentation
        {
            get { return Resources.SetupConfigFileDoc; }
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
