using System;
using System.Collections.Generic;
using torneTec.AutomationDesk.SessionManagerPlugin.Support.Dependencies;
using torneTec.AutomationDesk.SessionManagerPlugin.Support.InstallationSettings;
using torneTec.AutomationDesk.SessionManagerPlugin.Support.Manifest;
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Support;

namespace torneTec.AutomationDesk.SessionManagerPlugin
{
	/// <summary>
	/// The support interface implementation of this plug-in.
	/// Support plug-ins must be named by this exact name of the file: 'SupportPlugin'.
	/// Additionally this class must be located in the root namespace of the file (here 'torneTec.AutomationDesk.SessionManagerPlugin').
	/// </summary>
	internal class SupportPlugin : ISupportPlugin
	{
		/// <summary>
		/// Set by Initialize; every other member assumes Initialize has already run.
		/// </summary>
		private IInstallationSet installationSet;

		/// <summary>
		/// Must equal the product's UniqueName; both the relevance check and the product lookup
		/// compare against it case-sensitively.
		/// </summary>
		private const string SupportProductName = "AutomationDesk";

		private IServiceProvider supportServices;

		#region Public Support Plug-In Interface

		/// <summary>
		/// Returns true if this support plug-in can be collected, even when the product is inactive.
		/// </summary>
		public bool CollectableWhenInactive => true;

		/// <summary>
		/// Always returns an empty list, as no categories are excluded in this support plug-in.
		/// </summary>
		public IEnumerable<SupportCategory> ExcludedCategories => new List<SupportCategory>();

		/// <summary>
		/// Determines if the current plug-in is the right one for the current <see cref="IInstallationSet">installation set</see> support.
		/// Typically it is only necessary to verify if the passed product's <see cref="IProduct.UniqueName">unique name</see> matches the one of
		/// your implemented <see cref="ISupportPlugin">support plug-in</see>.
		///
		/// </summary>
		/// <param name="product"> <see cref="IProduct">Product</see> to determine whether <see cref="ISupportPlugin">support plug-in</see>. </param>
		/// <returns> True if support plug-in is the right one for support. Otherwise returns false. </returns>
		public bool GetSupportRelevance(IProduct product)
		{
			// Throws if product is null.
			return SupportProductName == product.UniqueName;
		}

		/// <summary>
		/// Initializes the <see cref="SupportPlugin">support plug-in</see> with the <see cref="torneTec.SessionManager.Interfaces.IInstallationSet">installation set</see> and the
		/// services provided by the <see cref="System.IServiceProvider">service provider</see>.
		/// The <see cref="ISupportPlugin">support plug-in</see> is used to manage
		/// <paramref name="installationSet"> <see cref="torneTec.SessionManager.Interfaces.IInstallationSet">Installation set</see> </paramref> support.
		///
		/// </summary>
		/// <param name="installationSet"> Installation set to manage support for. </param>
		/// <param name="supportServices"> Interface to supplied services.  </param>
		public void Initialize(IInstallationSet installationSet, IServiceProvider supportServices)
		{
			// Both arguments are required, because SupportInformationList dereferences them later.
			if (installationSet == null || supportServices == null)
			{
				throw new ArgumentNullException();
			}

			this.installationSet = installationSet;
			this.supportServices = supportServices;
		}

		/// <summary>
		/// Gets the <see cref="ISupportInformation">support information</see> that
		/// will be collected for particular <see cref="IProduct">products</see> in
		/// the <see cref="IInstallationSet">installation set</see> or all in case
		/// the <see cref="IInstallationSet">installation set</see> has
		/// been selected.
		///
		/// </summary>
		public  IEnumerable<ISupportInformation> SupportInformationList
		{
			// Returns an empty list when the installation set holds no product with
			// SupportProductName.
			get
			{
				List<ISupportInformation> supportInformationList = new List<ISupportInformation>();
				IProduct supportProduct = this.GetSupportProduct();
				if (supportProduct != null)
				{
					// The product root is used for executable-based data, while the setup files
					// below are looked up under the installation set root instead.
					string installationSetRoot = supportProduct.RootDirectory;
					// Each entry takes a service from the provider and configures it in its
					// constructor; if the provider returns the same instance each time, the later
					// entries overwrite the settings of the earlier ones.
					supportInformationList.Add(new ManifestCollectorLogs(installationSetRoot, this.supportServices));
					supportInformationList.Add(new ExecutableManifests(installationSetRoot, this.supportServices));
					supportInformationList.Add(new AutomationDeskDependencyInfo(installationSetRoot, this.supportServices));
					supportInformationList.Add(new CommonRegistryInfo(this.supportServices));
					supportInformationList.Add(new SetupInformationFile(this.installationSet.RootDirectory, this.supportServices));
					supportInformationList.Add(new SetupConfigFile(this.installationSet.RootDirectory, this.supportServices));
				}
				return supportInformationList;
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Gets the Support Product of the IInstallationSet.
		/// </summary>
		/// <returns>
		/// Returns <see cref="IProduct">IProduct</see> - a product with the SupportProductName, or NULL if none was found<br/>
		/// </returns>
		private IProduct GetSupportProduct()
		{
			IProduct supportProduct = null;

			// Returns the first product whose name matches; any later products with the same name
			// are ignored.
			foreach (IProduct currentProduct in this.installationSet.Products)
			{
				if (SupportProductName == currentProduct.UniqueName)
				{
					supportProduct = currentProduct;
					break;
				}
			}

			return supportProduct;
		}

		#endregion
	}
}
