using System;
using System.Collections.Generic;
using torneTec.SessionManager.Interfaces.Support;
using torneTec.SessionManager.Interfaces.Support.Services;

namespace torneTec.AutomationDesk.SessionManagerPlugin.Support.InstallationSettings
{
	/// <summary>
	/// Adds the SetupConfigFile to the support reports.
	/// </summary>
	internal class SetupConfigFile : ISupportInformation
	{
		private readonly IFileListService fileService;

		internal SetupConfigFile(string rootDirectory, IServiceProvider supportServices)
		{
			this.fileService = (IFileListService)supportServices.GetService(typeof(IFileListService));
			// Only the one instance file directly in InstallationSet\Info below the root is
			// collected; subfolders are not searched.
			this.fileService.RootFolders = new string[] { string.Format("{0}\\InstallationSet\\Info", rootDirectory) };
			this.fileService.SearchPatterns = new string[] { "InstallationSetInstance.xml" };
			this.fileService.SearchRecursively = false;
		}

		/// <summary>
		/// Gets the <see cref="ISupportInformation">support information's</see> category.
		///
		/// </summary>
		public SupportCategory Category => SupportCategory.InstallSettings;

		/// <summary>
		///  Gets the name of the <see cref="ISupportInformation">support information</see>.
		///
		/// </summary>
		public string DisplayName => Resources.SetupConfigFileCaption;

		/// <summary>
		///  Gets the further documentation for the <see cref="ISupportInformation">support information</see>.
		///
		/// </summary>
		public string Documentation => Resources.SetupConfigFileDoc;

		/// <summary>
		/// Gets the <see cref="ISupportInformation">support information</see> in a displayable manner.
		/// The data may be arranged comfortably.
		///
		/// </summary>
		public string DisplayRepresentation
		{
			get
			{
				string text = this.fileService.DisplayRepresentation;
				// Shows a placeholder when the file is missing.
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
		public IEnumerable<string> Files => this.fileService.Files;

		/// <summary>
		/// Gets the <see cref="ISupportInformation">support information</see> in an XML representation.
		///
		/// </summary>
		public string XMLRepresentation => this.fileService.XMLRepresentation;
	}
}
