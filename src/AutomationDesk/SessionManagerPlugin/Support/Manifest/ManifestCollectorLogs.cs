using System;
using System.Collections.Generic;
using torneTec.SessionManager.Interfaces.Support;
using torneTec.SessionManager.Interfaces.Support.Services;

namespace torneTec.AutomationDesk.SessionManagerPlugin.Support.Manifest
{
	/// <summary>
	/// Collects the log files of the manifest collector
	/// in the installation folder of AutomationDesk.
	/// </summary>
	internal class ManifestCollectorLogs : ISupportInformation
	{
		#region Private Support type fields

		private readonly IManifestLogFileListService logFileService;

		#endregion

		#region Internal methods

		/// <summary>
		/// Searches the whole tree below the root, including subfolders, for the collector's log
		/// files.
		/// </summary>
		internal ManifestCollectorLogs(string rootDirectory, IServiceProvider supportServices)
		{
			this.logFileService = (IManifestLogFileListService)supportServices.GetService(typeof(IManifestLogFileListService));
			this.logFileService.RootFolders = new string[] { rootDirectory };
			this.logFileService.SearchRecursively = true;
		}

		#endregion

		#region Implementation of ISupportInformation

		/// <summary>
		/// Gets the <see cref="ISupportInformation">support information's</see> category.
		///
		/// </summary>
		public SupportCategory Category => SupportCategory.General;

		/// <summary>
		///  Gets the name of the <see cref="ISupportInformation">support information</see>.
		///
		/// </summary>
		public string DisplayName => Resources.ManifestCollectorLogsCaption;

		/// <summary>
		///  Gets the further documentation for the <see cref="ISupportInformation">support information</see>.
		///
		/// </summary>
		public string Documentation => Resources.ManifestCollectorLogsDoc;

		/// <summary>
		/// Gets the <see cref="ISupportInformation">support information</see> in a displayable manner.
		/// The data may be arranged comfortably.
		///
		/// </summary>
		public string DisplayRepresentation
		{
			get
			{
				string text = this.logFileService.DisplayRepresentation;
				// Shows a placeholder when no log files were found.
				if (string.IsNullOrEmpty(text))
				{
					text = Resources.NoFilesInfo;
				}
				return text;
			}
		}

		/// <summary>
		/// Gets the files of the <see cref="ISupportInformation">support information</see>
		/// that are located in the specified file system folder.
		///
		/// </summary>
		public IEnumerable<string> Files => this.logFileService.Files;

		/// <summary>
		/// Gets the <see cref="ISupportInformation">support information</see> in an XML representation.
		///
		/// </summary>
		public string XMLRepresentation => this.logFileService.XMLRepresentation;

		#endregion
	}
}
