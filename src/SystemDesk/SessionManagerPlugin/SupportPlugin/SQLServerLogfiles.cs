namespace torneTec.SystemDesk.SessionManagerPlugin.SupportPlugin
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using torneTec.SessionManagerInterfaces.Support;
    using torneTec.SessionManagerInterfaces.Support.Services;
    using torneTec.SystemDesk.SessionManagerPlugin.Properties;

    /// <summary>
    /// The SQL Server log files for the installation setup and the SystemDesk instance.
    /// </summary>
    internal class SQLServerLogfiles : ISupportInformation, ICollectSupportInformation
    {
        /// <summary>
        /// The wrapping file service.
        /// </summary>
        private readonly IFileListService fileService;

        /// <summary>
        /// Initializes a new instance of the <see cref="SQLServerLogfiles"/> class.
        /// </summary>
        /// <param name="supportServices">Access to the support services.</param>
        internal SQLServerLogfiles(IServiceProvider supportServices)
        {
            this.fileService = (IFileListService)supportServices.GetService(typeof(IFileListService));
            // Both folders are fixed under ProgramFiles; one is the SQL Server setup log folder,
            // the other the log folder of the SYSTEMDESK300 instance.
            string setupLogFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"Microsoft SQL Server\100\Setup Bootstrap\Log");
            string instanceLogFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"Microsoft SQL Server\MSSQL10_50.SYSTEMDESK300\MSSQL\Log");
            // Folders that are missing on this machine leave the result empty, and the display
            // then shows the no-files text.
            this.fileService.RootFolders = new[] { setupLogFolder, instanceLogFolder };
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
            // This is the only item in the Database category.
            get { return SupportCategory.Database; }
        }

        /// <summary>
        /// Gets the name of the display.
        /// </summary>
        /// <value>
        /// The name of the display.
        /// </value>
        public string DisplayName
        {
            get { return Resources.SQLServerLogfileCaption; }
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
        /// Gets the documentation.
        /// </summary>
        /// <value>
        /// The documentation.
        /// </value>
        public string Documentation
        {
            get { return Resources.SQLServerLogDoc; }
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
