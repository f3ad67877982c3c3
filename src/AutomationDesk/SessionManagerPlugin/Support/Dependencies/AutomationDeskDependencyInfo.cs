using System;
using System.Collections.Generic;
using torneTec.SessionManager.Interfaces.Support;
using torneTec.SessionManager.Interfaces.Support.Services;

namespace torneTec.AutomationDesk.SessionManagerPlugin.Support.Dependencies
{
	/// <summary>
	/// Creates the dependency info of AutomationDesk modules.
	/// </summary>
	internal class AutomationDeskDependencyInfo : ISupportInformation, ICollectSupportInformation
	{
		private readonly IDependencyInfoService dependencyService;

		internal AutomationDeskDependencyInfo(string rootDirectory, IServiceProvider supportServices)
		{
			this.dependencyService = (IDependencyInfoService)supportServices.GetService(typeof(IDependencyInfoService));
			// Scans executables, libraries and controls in every folder below the root, so it can
			// be slow on large installs.
			this.dependencyService.RootFolders = new string[] { rootDirectory };
			this.dependencyService.SearchPatterns = new string[] { "*.exe", "*.dll", "*.ocx" };
			this.dependencyService.SearchRecursively = true;
		}

		/// <summary>
		/// Gets the <see cref="ISupportInformation">support information's</see> category.
		///
		/// </summary>
		public SupportCategory Category => SupportCategory.ProductDependencies;

		/// <summary>
		///  Gets the name of the <see cref="ISupportInformation">support information</see>.
		///
		/// </summary>
		public string DisplayName => Resources.AutomationDeskDependencyInfoCaption;

		/// <summary>
		///  Gets the further documentation for the <see cref="ISupportInformation">support information</see>.
		///
		/// </summary>
		public string Documentation => Resources.AutomationDeskDependencyInfoDoc;

		/// <summary>
		/// Gets the <see cref="ISupportInformation">support information</see> in a displayable manner.
		/// The data may be arranged comfortably.
		///
		/// </summary>
		public string DisplayRepresentation
		{
			get
			{
				string text = this.dependencyService.DisplayRepresentation;
				// Shows a placeholder when no modules were found.
				if (string.IsNullOrEmpty(text))
				{
					text = Resources.NoFilesInfo;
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
		public string XMLRepresentation => this.dependencyService.XMLRepresentation;

		/// <summary>
		/// Collects the current <see cref="ISupportInformation">support information</see> directly.
		/// This affects all <see cref="ISupportInformation">support information</see>!
		///
		/// </summary>
		public void CollectNow()
		{
			// Delegates to the service, so the effect applies to every user of that service
			// instance.
			this.dependencyService.CollectNow();
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="ISupportInformation">support information</see> is already collected.
		///
		/// </summary>
		public bool IsCollected => this.dependencyService.IsCollected;
	}
}
