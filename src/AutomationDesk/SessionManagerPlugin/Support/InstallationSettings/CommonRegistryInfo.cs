using System;
using System.Collections.Generic;
using Microsoft.Win32;
using torneTec.SessionManager.Interfaces.Support;
using torneTec.SessionManager.Interfaces.Support.Services;

namespace torneTec.AutomationDesk.SessionManagerPlugin.Support.InstallationSettings
{
	/// <summary>
	/// Creates the common registry content.
	/// </summary>
	internal class CommonRegistryInfo : ISupportInformation, ICollectSupportInformation
	{
		private readonly IRegistryInfoService64 registryService;

		/// <summary>
		/// Stays false until CollectNow is called; nothing is read from the registry here.
		/// </summary>
		private bool isCollected;

		/// <summary>
		/// Reads the vendor key under HKLM through the 64-bit service.
		/// </summary>
		internal CommonRegistryInfo(IServiceProvider supportServices)
		{
			this.registryService = (IRegistryInfoService64)supportServices.GetService(typeof(IRegistryInfoService64));
			this.registryService.BaseKey = RegistryHive.LocalMachine;
			this.registryService.SubKey = "SOFTWARE\\torneTec";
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
		public string DisplayName => Resources.CommonRegistryInfoCaption;

		/// <summary>
		///  Gets the further documentation for the <see cref="ISupportInformation">support information</see>.
		///
		/// </summary>
		public string Documentation => Resources.CommonRegistryInfoDoc;

		/// <summary>
		/// Gets the <see cref="ISupportInformation">support information</see> in a displayable manner.
		/// The data may be arranged comfortably.
		///
		/// </summary>
		public string DisplayRepresentation
		{
			get
			{
				string text = this.registryService.DisplayRepresentation;
				// Shows a placeholder when the key is missing or empty.
				if (string.IsNullOrEmpty(text))
				{
					text = Resources.NoSettingsInfo;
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
		public string XMLRepresentation => this.registryService.XMLRepresentation;

		/// <summary>
		/// Marks the current <see cref="ISupportInformation">support information</see> as collected.
		///
		/// </summary>
		public void CollectNow()
		{
			// Only sets the flag; the registry content itself comes from the service through its
			// representations.
			this.isCollected = true;
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="ISupportInformation">support information</see> is already collected.
		///
		/// </summary>
		public bool IsCollected => this.isCollected;
	}
}
