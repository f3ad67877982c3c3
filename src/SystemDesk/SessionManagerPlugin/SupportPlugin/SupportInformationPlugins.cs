/*
 * Two support-information providers each take a file-list service from an IServiceProvider and set
 * its root folders, search patterns and recursive search in the constructor. After that, every
 * reporting and collection member simply forwards to that service. The log-file provider searches
 * under the parent of the roaming application-data folder for three fixed log names. The other
 * searches a caller-given directory for .tlb files. Both show a resource text when the service's
 * display text is null or empty.
 */
using System;
using System.Collections.Generic;
using torneTec.SessionManagerInterfaces.Support;
using torneTec.SessionManagerInterfaces.Support.Services;

namespace torneTec.SystemDesk.SessionManagerPlugin.SupportPlugin
{
	/// <summary>
	/// Reports the collected log files as user-report data, with the search set once at
	/// construction.
	/// </summary>
	internal class SystemDeskLogfile : ISupportInformation, ICollectSupportInformation
	{
		private readonly IManifestLogFileListService logFileService; 

		internal SystemDeskLogfile(IServiceProvider supportServices)
		{
			// If the provider has no such service, GetService yields null and the property
			// assignments below throw NullReferenceException.
			this.logFileService = (IManifestLogFileListService)supportServices.GetService(typeof(IManifestLogFileListService));

			// sets folders and search patterns
			string strSessManLoc = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			// Cuts the path at its last directory separator, so the search root is the parent of the
			// roaming application-data folder and all its subfolders are searched.
			int lastPosOfSlash = strSessManLoc.LastIndexOf(System.IO.Path.DirectorySeparatorChar);
			// For example "C:\A\AppData\Roaming" becomes "C:\A\AppData"; a path with no separator
			// gives -1 here, and Remove then throws ArgumentOutOfRangeException.
			strSessManLoc = strSessManLoc.Remove(lastPosOfSlash);
			this.logFileService.RootFolders = new[] { strSessManLoc };
			// These are exact names, not wildcards, so only files with these names match, at any
			// depth below the root.
			this.logFileService.SearchPatterns = new string[] { "SystemDesk.log", "OfflineSimulationPlayer.log", "ContainerManager.log" };
			this.logFileService.SearchRecursively = true;
		}

		#region ISupportInformation Members

		public SupportCategory Category
		{
			get { return SupportCategory.UserReport; }
		}

		public string DisplayName
		{
			get { return Properties.Resources.SystemDeskLogfileCaption; }
		}

		public string Documentation
		{
			get { return Properties.Resources.SystemDeskLogfileDoc; }
		}
        
		public string DisplayRepresentation
		{
			get 
            {
                // Falls back to the no-files message so the user never sees an empty entry.
                string display = this.logFileService.DisplayRepresentation;
                if (string.IsNullOrEmpty(display)) 
                {
                    display = Properties.Resources.NoFilesInfo;
                }
                return display;
            }
		}

		public IEnumerable<string> Files
		{
			get { return this.logFileService.Files; }
		}

		public string XMLRepresentation
		{
			get { return this.logFileService.XMLRepresentation; }
		}

		public void CollectNow()
		{
			this.logFileService.CollectNow();
		}

		public bool IsCollected
		{
			get { return this.logFileService.IsCollected; }
		}

        #endregion
	}

    /// <summary>
    /// Reports every .tlb file under the given root directory, including subfolders, as
    /// configuration data.
    /// </summary>
    internal class SystemDeskTlbFiles : ISupportInformation, ICollectSupportInformation
    {
        private readonly IFileListService fileService;

        internal SystemDeskTlbFiles(string rootDirectory, IServiceProvider supportServices) 
        {
            this.fileService = (IFileListService)supportServices.GetService(typeof(IFileListService));
            this.fileService.RootFolders = new string[] { rootDirectory };
            this.fileService.SearchPatterns = new string[] { "*.tlb" };
            this.fileService.SearchRecursively = true;
        }
        #region ISupportInformation Members
        public SupportCategory Category 
        {
            get { return SupportCategory.ConfigurationData; }
        }
        public string DisplayName 
        {
            get { return Properties.Resources.SystemDeskTlbFilesCaption; }
        }
        public string Documentation 
        {
            get { return Properties.Resources.SystemDeskTlbFilesDoc; }
        }
        public string DisplayRepresentation 
        {
            get { 
                // Empty or null text from the service means nothing to list, so the shared
                // no-files message is shown instead.
                string display = this.fileService.DisplayRepresentation; 
                if (string.IsNullOrEmpty(display)) 
                {
                    display = Properties.Resources.NoFilesInfo;
                }
                return display;
            }
        }

        public IEnumerable<string> Files 
        {
            get { return this.fileService.Files; }
        }
        public string XMLRepresentation 
        {
            get { return this.fileService.XMLRepresentation; }
        }
        /// <summary>
        /// Collection goes through the ICollectSupportInformation cast, which throws
        /// InvalidCastException if the service object does not implement that interface.
        /// </summary>
        public void CollectNow() 
        {
            ((ICollectSupportInformation)this.fileService).CollectNow();
        }
        public bool IsCollected 
        {
            // Uses the same cast as CollectNow, so it fails the same way if the service lacks the
            // interface.
            get { return ((ICollectSupportInformation)this.fileService).IsCollected; }
        }

        #endregion
    }
}
