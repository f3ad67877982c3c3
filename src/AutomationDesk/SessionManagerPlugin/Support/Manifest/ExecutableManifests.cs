using System;
using System.Collections.Generic;
using torneTec.SessionManager.Interfaces.Support;
using torneTec.SessionManager.Interfaces.Support.Services;

namespace torneTec.AutomationDesk.SessionManagerPlugin.Support.Manifest
{
	/// <summary>
	/// Creates the manifests of the executables in the InstallationSet.
	/// </summary>
	internal class ExecutableManifests : ISupportInformation, ICollectSupportInformation
	{
		#region Private Support type fields

		private readonly IManifestResourceInfoService resourceService;

		#endregion

		#region Internal methods

		internal ExecutableManifests(string rootDirectory, IServiceProvider supportServices)
		{
			// The cast fails when the provider does not supply this service type, so construction
			// throws instead of leaving a null field.
			this.resourceService = (IManifestResourceInfoService)supportServices.GetService(typeof(IManifestResourceInfoService));
			// Only the "bin" folder directly under the root is searched, and only for the product
			// executable; subfolders are skipped.
			this.resourceService.RootFolders = new string[] { rootDirectory + "\\bin" };
			this.resourceService.SearchPatterns = new string[] { "AutomationDesk.exe" };
			this.resourceService.SearchRecursively = false;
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
		public string DisplayName => Resources.ExecutableManifestsCaption;

		/// <summary>
		///  Gets the further documentation for the <see cref="ISupportInformation">support information</see>.
		///
		/// </summary>
		public string Documentation => Resources.ExecutableManifestsDoc;

		/// <summary>
		/// Gets the <see cref="ISupportInformation">support information</see> in a displayable manner.
		/// The data may be arranged comfortably.
		///
		/// </summary>
		public string DisplayRepresentation
		{
			get
			{
				string text = this.resourceService.DisplayRepresentation;
				// The service may return null or empty when nothing was found, so a readable
				// placeholder is shown instead.
				if (string.IsNullOrEmpty(text))
				{
					text = Resources.NoManifestsInfo;
				}
				return text;
			}
		}

		/// <summary>
		/// Gets the files of the <see cref="ISupportInformation">support information</see>.
		///
		/// </summary>
		public IEnumerable<string> Files => new List<string>();

		/// <summary>
		/// Gets the <see cref="ISupportInformation">support information</see> in an XML representation.
		///
		/// </summary>
		public string XMLRepresentation => this.resourceService.XMLRepresentation;

		#endregion

		#region Implementation of ICollectSupportInformation

		/// <summary>
		/// Collects the current <see cref="ISupportInformation">support information</see> directly.
		/// This affects all <see cref="ISupportInformation">support information</see>!
		///
		/// </summary>
		public void CollectNow()
		{
			// Collection is delegated to the shared service, so it affects every user of that same
			// service instance.
			this.resourceService.CollectNow();
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="ISupportInformation">support information</see> is already collected.
		///
		/// </summary>
		public bool IsCollected => this.resourceService.IsCollected;

		#endregion
	}
}
