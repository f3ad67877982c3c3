// Stand-in for the session manager's own model: the host, its installation sets and their products, as
// the plug-ins of both interface namespaces see them. The host is also the IServiceProvider they ask.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newer = torneTec.SessionManager.Interfaces;
using Older = torneTec.SessionManagerInterfaces;

namespace torneTec.SessionManagerHost
{
    public class HostSessionManager : Newer.ISessionManager, Older.ISessionManager, IServiceProvider
    {
        internal HostSessionManager(string rootDirectory, string instanceFile)
        {
            InstallationSet = new InstallationSet(rootDirectory, instanceFile, this);
        }

        internal InstallationSet InstallationSet { get; }

        /// <summary>The loaded plug-in's SessionManagerPlugin.</summary>
        public object Plugin { get; internal set; }

        /// <summary>The encryption event handlers the plug-in registered, by extension.</summary>
        public IDictionary<string, Older.IEncryptionEvents> Handlers { get; } = new Dictionary<string, Older.IEncryptionEvents>();

        IEnumerable<Newer.IInstallationSet> Newer.ISessionManager.InstallationSets => new[] { InstallationSet };

        /// <summary>A new service on every call.</summary>
        public object GetService(Type serviceType)
        {
            switch (serviceType.Name)
            {
                case "IFileListService": return new FileListService();
                case "IDependencyInfoService": return new DependencyInfoService();
                case "IManifestLogFileListService": return new ManifestLogFileListService();
                case "IManifestResourceInfoService": return new ManifestResourceInfoService();
                case "IRegistryInfoService64": return new RegistryInfoService64();
                case "IRegistryInfoService": return new ConfigurationDeskRapidPro.SessionManagerPlugin.Support.Service.RegistryInfoServiceExtended();
                case "IEnvironmentAccess32": return new EnvironmentAccess32();
                case "IEnvironmentAccess64": return new EnvironmentAccess64();
                case "IFileAssociations": return new FileAssociations();
                case "IEncryptionHandlerRegistrar": return new EncryptionHandlerRegistrar(Handlers);
                case "IComRegistration":
                    return new ComRegistration(((IEnumerable<string>)Reflect.Call(Plugin, "DefaultAutomationServer")).ToArray());
                default: return null;
            }
        }
    }

    /// <summary>Read from InstallationSet/Info/InstallationSetInstance.xml below the root.</summary>
    public class InstallationSet : Newer.IInstallationSet, Older.IInstallationSet
    {
        internal InstallationSet(string rootDirectory, string instanceFile, HostSessionManager host)
        {
            XElement instance = XElement.Load(instanceFile);
            RootDirectory = rootDirectory;
            GUID = (string)instance.Attribute("GUID");
            Release = (string)instance.Attribute("Release") ?? string.Empty;
            PlatformType = (string)instance.Attribute("Platform") == "x86" ? Newer.Enums.PlatformType.PFT_x86 : Newer.Enums.PlatformType.PFT_x64;
            Products = instance.Elements("Product").Select(product => new Product(this, (string)product.Attribute("UniqueName"), (string)product.Attribute("Version"), host)).ToList();
        }

        public string RootDirectory { get; }

        public string GUID { get; }

        public string Release { get; }

        public Newer.Enums.PlatformType PlatformType { get; }

        public List<Product> Products { get; }

        IEnumerable<Newer.IProduct> Newer.IInstallationSet.Products => Products;

        IEnumerable<Older.IProduct> Older.IInstallationSet.Products => Products;
    }

    public class Product : Newer.IProduct, Older.IProduct
    {
        private readonly HostSessionManager host;

        internal Product(InstallationSet installationSet, string uniqueName, string version, HostSessionManager host)
        {
            this.host = host;
            InstallationSet = installationSet;
            UniqueName = uniqueName;
            System.Version.TryParse(version ?? string.Empty, out Version parsed);
            MajorVersion = parsed?.Major ?? 0;
            MinorVersion = parsed?.Minor ?? 0;
        }

        public string UniqueName { get; }

        public string RootDirectory => InstallationSet.RootDirectory;

        public int MajorVersion { get; }

        public int MinorVersion { get; }

        public InstallationSet InstallationSet { get; }

        Newer.IInstallationSet Newer.IProduct.InstallationSet => InstallationSet;

        /// <summary>Asks the plug-in's own product.</summary>
        public bool IsRunning => Reflect.Call(host.Plugin, "GetProduct", UniqueName) is object product && (bool)Reflect.Call(product, "IsRunning");
    }
}
