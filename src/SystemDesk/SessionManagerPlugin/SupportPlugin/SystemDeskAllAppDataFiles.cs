namespace torneTec.SystemDesk.SessionManagerPlugin.SupportPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using torneTec.SessionManagerInterfaces.Support;
    using torneTec.SessionManagerInterfaces.Support.Services;
    using torneTec.SystemDesk.SessionManagerPlugin.Properties;

    /// <summary>
    /// SystemDesk application data files.
    /// </summary>
    internal class SystemDeskAllAppDataFiles : ISupportInformation, ICollectSupportInformation
    {
        /// <summary>
        /// The wrapping file service.
        /// </summary>
        private readonly IFileListService fileService;

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemDeskAllAppDataFiles"/> class.
        /// </summary>
        /// <param name="supportServices">Access to the support services.</param>
        internal SystemDeskAllAppDataFiles(IServiceProvider supportServices)
        {
            this.fileService = (IFileListService)supportServices.GetService(typeof(IFileListService));
            string pathApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string pathLocalApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            pathApplicationData = Path.Combine(pathApplicationData, @"torneTec");
            pathLocalApplicationData = Path.Combine(pathLocalApplicationData, @"torneTec");

            // Only subfolders whose full path contains "SystemDesk" (case-sensitive) are used,
            // taken from both roaming and local AppData where they exist.
            var appRootFolders =
                (Directory.Exists(pathApplicationData) ? Directory.GetDirectories(pathApplicationData) : new string[0])
                .Where(path => path.Contains("SystemDesk"))
                .Union((Directory.Exists(pathLocalApplicationData) ? Directory.GetDirectories(pathLocalApplicationData) : new string[0])
                .Where(path => path.Contains("SystemDesk")));

            // ToArray fixes the folder list at construction; folders created later are not
            // collected.
            this.fileService.RootFolders = appRootFolders.ToArray();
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
            get { return SupportCategory.AppData; }
        }

        /// <summary>
        /// Gets the name of the display.
        /// </summary>
        /// <value>
        /// The name of the display.
        /// </value>
        public string DisplayName
        {
            get { return Resources.SystemDeskAllAppDataFilesCaption; }
        }

        /// <summary>
        /// Gets the documentation.
        /// </summary>
        /// <value>
        /// The documentation.
        /// </value>
        public string Documentation
        {
            get { return Resources.SystemDeskAllAppDataFilesDoc; }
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
