namespace torneTec.SystemDesk.SessionManagerPlugin.SupportPlugin
{
    using System;
    using System.Collections.Generic;
    using torneTec.SessionManagerInterfaces.Support;
    using torneTec.SessionManagerInterfaces.Support.Services;
    using torneTec.SystemDesk.SessionManagerPlugin.Properties;

    /// <summary>
    /// A file representation of all dependency information about SystemDesk DLL's and APplication's Executable file.
    /// </summary>
    internal class DependencyInfo : ISupportInformation, ICollectSupportInformation
    {
        /// <summary>
        /// The wrapping file service.
        /// </summary>
        private readonly IDependencyInfoService dependencyService;

        /// <summary>
        /// Initializes a new instance of the <see cref="DependencyInfo"/> class.
        /// </summary>
        /// <param name="rootDirectory">The SystemDesk root directory.</param>
        /// <param name="supportServices">Access to the support services.</param>
        internal DependencyInfo(string rootDirectory, IServiceProvider supportServices)
        {
            this.dependencyService = (IDependencyInfoService)supportServices.GetService(typeof(IDependencyInfoService));
            // Searches every exe and dll under the product root, including all subfolders.
            this.dependencyService.RootFolders = new[] { rootDirectory };
            this.dependencyService.SearchPatterns = new[] { "*.exe", "*.dll" };
            this.dependencyService.SearchRecursively = true;
        }

        /// <summary>
        /// Gets the category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public SupportCategory Category
        {
            get { return SupportCategory.ApplicationResource; }
        }

        /// <summary>
        /// Gets the name of the display.
        /// </summary>
        /// <value>
        /// The name of the display.
        /// </value>
        public string DisplayName
        {
            get { return Resources.SystemDeskDependencyInfoCaption; }
        }

        /// <summary>
        /// Gets the documentation.
        /// </summary>
        /// <value>
        /// The documentation.
        /// </value>
        public string Documentation
        {
            get { return Resources.SystemDeskDependencyInfoDoc; }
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
                string displayRepresentation = this.dependencyService.DisplayRepresentation;
                if (string.IsNullOrEmpty(displayRepresentation))
                {
                    // Falls back to the localized no-files text when the service returns null or
                    // empty.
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
        /// <remarks>No additional file is collected.</remarks>
        public IEnumerable<string> Files
        {
            // Dependency data is returned as text and XML only, so no files are attached.
            get { return new List<string>(); }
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
                return this.dependencyService.XMLRepresentation;
            }
        }

        /// <summary>
        /// Collects the support information.
        /// </summary>
        public void CollectNow()
        {
            this.dependencyService.CollectNow();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is collected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is collected; otherwise, <c>false</c>.
        /// </value>
        public bool IsCollected
        {
            get { return this.dependencyService.IsCollected; }
        }
    }
}
