using System;
using System.Collections.Generic;
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Support;
using torneTec.RealTimeTesting.SessionManagerPlugin.Support.InstallationSettings;
using torneTec.RealTimeTesting.SessionManagerPlugin.Support.Dependencies;
using torneTec.RealTimeTesting.SessionManagerPlugin.Support.Manifest;
using torneTec.RealTimeTesting.SessionManagerPlugin.Support.Misc;
using System.Runtime.InteropServices;
using System.IO;

namespace torneTec.RealTimeTesting.SessionManagerPlugin
{
    /// <summary>
    /// This class represents the SessionManager's entry point for the <i>torneTec Support Information Tool</i>
    /// (refer also to <xref href="ISupportPlugin" />).
    /// The majority of all members (properties and methods) are called by the <i>torneTec Support Information Tool</i>,
    /// so you don't need to deal with them in detail.
    /// </summary>
    public class SupportPlugin : ISupportPlugin
    {
        #region private member
        private IInstallationSet installationSet;
        //it needs to be same as product unique name which result in plugin to visible in Support Information Tool
        private const String SupportProductName = "RealTimeTesting";
        private IServiceProvider supportServices;
        #endregion

        #region ISupportPlugin Member

        public bool CollectableWhenInactive
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// This property defines a list of support categories where the products might
        /// be able to provide support information for, but the current plugin doesn't.
        /// </summary>
        /// <remarks>
        /// It's required to return the <see cref="SupportCategory"/> enumeration, which is part of
        /// the <i>torneTec Support Information Tool</i> framework (file <c>SupportInformation.exe.config</c>).
        /// </remarks>
        public IEnumerable<SupportCategory> ExcludedCategories
        {
            get
            {
                return new List<SupportCategory>();
            }
        }

        /// <summary>
        /// Determines whether the support plugin is relevant for the given product.
        /// This function is typically invoked by the <i>torneTec Support Information Tool</i>
        /// to find out if a support plugin can generate any support information.
        /// This method is not supposed to call on a support plugin instance in SessionManager.
        /// </summary>
        /// <param name="product">The product in question.</param>
        /// <returns>A flag indicating whether the plugin is relevant for the given product.</returns>
        public bool GetSupportRelevance(IProduct product)
        {
            // Throws NullReferenceException if product is null.
            return (SupportProductName == product.UniqueName);
        }

        /// <summary>
        /// Initialization method that gets called by the <i>torneTec Support Information Tool</i>
        /// passing an <see cref="IInstallationSet"/> object which is generated.
        /// </summary>
        public void Initialize(IInstallationSet installationSet, IServiceProvider supportServices)
        {
            // Both arguments are required; every later collection uses them.
            if (installationSet == null || supportServices == null)
            {
                throw new ArgumentNullException();
            }
            this.installationSet = installationSet;
            this.supportServices = supportServices;
        }

        /// <summary>
        /// This property represents the actual list of support information which is presented
        /// to the user after the invocation of the support information tool is done.
        /// </summary>
        public IEnumerable<ISupportInformation> SupportInformationList
        {
            get
            {
                List<torneTec.SessionManager.Interfaces.Support.ISupportInformation> result = new List<torneTec.SessionManager.Interfaces.Support.ISupportInformation>();

                // Without a matching product the list comes back empty rather than failing.
                IProduct SupportProduct = GetSupportProduct();

                if (SupportProduct != null)
                {
                    // Registry, dependency and manifest collectors are Windows-only; the
                    // installation and previous-version checks run on every platform.
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        //Registry settings
                        result.Add(new Support.InstallationSettings.RegistryInfo(this.SupportInformationXMLPath, supportServices));
                        result.Add(new Support.InstallationSettings.SetupConfigFiles(ProductRootDirPath, ProductGlobalDirPath, this.TORNETECProgamFilesDirPath, SupportProduct.InstallationSet.GUID, supportServices));

                        //Dependencies
                        result.Add(new Support.Dependencies.DependencyInfo(this.SupportInformationXMLPath, ProductRootDirPath, ProductGlobalDirPath, TORNETECProgamFilesDirPath, supportServices));

                        //Manifest Logs
                        result.Add(new Support.Manifest.ManifestCollectorLogs(this.SupportInformationXMLPath, ProductRootDirPath, ProductGlobalDirPath, supportServices));

                        //Executable Manifests
                        result.Add(new Support.Manifest.ExecutableManifests(this.SupportInformationXMLPath, ProductRootDirPath, ProductGlobalDirPath, supportServices));
                    }

                    //Misc
                    result.Add(new Support.Misc.InstallationCheck(this.SupportInformationXMLPath, ProductRootDirPath, ProductGlobalDirPath, TORNETECProgamFilesDirPath));
                    result.Add(new Support.Misc.PreviousVersionCheck(this.SupportInformationXMLPath, ProductRootDirPath, ProductGlobalDirPath, TORNETECProgamFilesDirPath));
                }
                return result;
            }
        }
        #endregion
        #region private methods
        /// <summary>
        /// First product whose unique name matches; null when the set has none.
        /// </summary>
        private IProduct GetSupportProduct()
        {
            IProduct SupportProduct = null;
            foreach (IProduct product in installationSet.Products)
            {
                if (SupportProductName == product.UniqueName)
                {
                    SupportProduct = product;
                    break;
                }
            }
            return SupportProduct;
        }
        #endregion
        #region private properties
        private string ProductVersion
        {
            get
            {
                IProduct SupportProduct = GetSupportProduct();
                if (SupportProduct != null)
                {
                    // Only major and minor, e.g. 3 and 1 give "3.1", which names the support XML
                    // file.
                    return String.Format("{0}.{1}", SupportProduct.MajorVersion, SupportProduct.MinorVersion);
                }
                return null;
            }
        }
        private string ProductRelease
        {
            get
            {
                IProduct SupportProduct = GetSupportProduct();
                if (SupportProduct != null)
                {
                    return SupportProduct.InstallationSet.Release;
                }
                return null;
            }
        }
        /// <summary>
        /// Walks up from the product root until a folder name contains the release string.
        /// </summary>
        private string ProductRootDirPath
        {
            get
            {
                IProduct SupportProduct = GetSupportProduct();
                if (SupportProduct != null)
                {
                    DirectoryInfo productRootDir = new DirectoryInfo(SupportProduct.RootDirectory);
                    string ProductRelease = null;
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                    {
                        // On Linux the release is matched without hyphens and in lowercase to fit
                        // the folder names there.
                        ProductRelease = this.ProductRelease.Replace("-", "").ToLower();
                    }
                    else
                    {
                        ProductRelease = this.ProductRelease;
                    }
                    // If no ancestor matches, Parent eventually becomes null and the loop throws;
                    // an empty release matches the first folder.
                    while (!productRootDir.Name.Contains(ProductRelease))
                    {
                        productRootDir = productRootDir.Parent;
                    }
                    return productRootDir.FullName;
                }
                return null;
            }
        }
        /// <summary>
        /// Linux keeps the global folder inside the version root, Windows beside it in the parent.
        /// </summary>
        private string ProductGlobalDirPath
        {
            get
            {
                string globalFolderName = null;
                string productGlobalDirPath = null;
                // Throws if no product matches, since ProductRootDirPath is then null.
                DirectoryInfo productRootDir = new DirectoryInfo(this.ProductRootDirPath);
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    globalFolderName = "global";
                    productGlobalDirPath = Path.Combine(productRootDir.FullName, globalFolderName);
                }
                else
                {
                    globalFolderName = "Global";
                    productGlobalDirPath = Path.Combine(productRootDir.Parent.FullName, globalFolderName);
                }

                return productGlobalDirPath;
            }
        }
        /// <summary>
        /// Parent of the version root folder.
        /// </summary>
        private string TORNETECProgamFilesDirPath
        {
            get
            {
                DirectoryInfo productRootDir = new DirectoryInfo(this.ProductRootDirPath);
                return productRootDir.Parent.FullName;
            }
        }
        /// <summary>
        /// Empty on platforms other than Windows or Linux; the checks then find no file and report
        /// OK.
        /// </summary>
        private string SupportInformationXMLPath
        {
            get
            {
                string supportInformationFile = string.Empty;
                
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    // For version 3.1 the name is RealTimeTesting_3.1.xml.
                    supportInformationFile = Path.Combine(this.ProductRootDirPath, "installationset", "sessionmanagerplugins", String.Format("RealTimeTesting_{0}.xml", this.ProductVersion));
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    supportInformationFile = Path.Combine(this.ProductRootDirPath, "InstallationSet", "SessionManagerPlugins", String.Format("RealTimeTesting_{0}.xml", this.ProductVersion));
                }
                return supportInformationFile;
            }
        }
        #endregion
    }
}
