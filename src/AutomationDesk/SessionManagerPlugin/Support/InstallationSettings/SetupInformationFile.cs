using System;
using System.Collections.Generic;
using torneTec.SessionManager.Interfaces.Support;
using torneTec.SessionManager.Interfaces.Support.Services;

namespace torneTec.AutomationDesk.SessionManagerPlugin.Support.InstallationSettings
{
	/// <summary>
	/// Adds the setup installation log file to the support reports.
	/// </summary>
	internal class SetupInformationFile : ISupportInformation
	{
		#region Private Support type fields

		private readonly IFileListService fileService;

		#endregion

		internal SetupInformationFile(string rootDirectory, IServiceProvider supportServices)
		{
			this.fileService = (IFileListService)supportServices.GetService(typeof(IFileListService));
			// Only setup.ilg directly in the Setup folder below the root is collected.
			this.fileService.RootFolders = new string[] { string.Format("{0}\\Setup", rootDirectory) };
			this.fileService.SearchPatterns = new string[] { "setup.ilg" };
			this.fileService.SearchRecursively = false;
		}

		#region Implementation of ISupportInformation

		/// <summary>
		/// Gets the <see cref="ISupportInformation">support information's</see> category.
		///
		/// </summary>
		public SupportCategory Category => SupportCategory.InstallSettings;

		/// <summary>
		///  Gets the name of the <see cref="ISupportInformation">support information</see>.
		///
		/// </summary>
		public string DisplayName => Resources.SetupInformationFileCaption;

		/// <summary>
		///  Gets the further documentation for the <see cref="ISupportInformation">support information</see>.
		///
		/// </summary>
		public string Documentation => Resources.SetupInformationFileDoc;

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
				// Shows a placeholder when the setup log is missing.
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
		public IEnumerable<string> Files => fileService.Files;

		/// <summary>
		/// Gets the <see cref="ISupportInformation">support information</see> in an XML representation.
		///
		/// </summary>
		public string XMLRepresentation => this.fileService.XMLRepresentation;

		#endregion
	}
}
