// Stand-in for the session manager's interface assembly, newer namespace torneTec.SessionManager.Interfaces.
// The host program is not part of this project: this file holds only the types and members that the
// plug-ins call or implement and that the host stand-in (stubs/SessionManagerHost) calls.
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace torneTec.SessionManager.Interfaces
{
    /// <summary>The host; the plug-ins also ask it for services as an IServiceProvider.</summary>
    public interface ISessionManager
    {
        IEnumerable<IInstallationSet> InstallationSets { get; }
    }

    /// <summary>An installation set as the host knows it.</summary>
    public interface IInstallationSet
    {
        string RootDirectory { get; }
        string GUID { get; }
        string Release { get; }
        Enums.PlatformType PlatformType { get; }
        IEnumerable<IProduct> Products { get; }
    }

    /// <summary>A product of an installation set as the host knows it.</summary>
    public interface IProduct
    {
        string UniqueName { get; }
        string RootDirectory { get; }
        int MajorVersion { get; }
        int MinorVersion { get; }
        bool IsRunning { get; }
        IInstallationSet InstallationSet { get; }
    }

    public interface IProductStartupInfo
    {
        bool CanStart { get; }
        string StartupRejectionReason { get; }
    }

    public interface IProductStartupAdditonalInfo
    {
        IEnumerable<object> AvailableKeys { get; }
        object GetInfoItem(object key);
    }
}

namespace torneTec.SessionManager.Interfaces.Enums
{
    public enum PlatformType
    {
        PFT_x86,
        PFT_x64
    }
}

namespace torneTec.SessionManager.Interfaces.Exceptions
{
    public class SessionManagerException : Exception
    {
        public SessionManagerException(string message) : base(message) { }

        public SessionManagerException(string message, Exception innerException) : base(message, innerException) { }
    }
}

namespace torneTec.SessionManager.Interfaces.Plugins
{
    /// <summary>The plug-in's entry point, the type named SessionManagerPlugin.</summary>
    public interface IInstallationSet
    {
        void InitPlugin(ISessionManager sessionManager);
        IProduct GetProduct(string uniqueProductName);
    }

    /// <summary>A product as the plug-in hands it to the host.</summary>
    public interface IProduct
    {
        IProductStartupInfo CanStart { get; }
        bool IsRunning { get; }
    }

    public interface IMatlabDependentProduct
    {
        string GetProductConfigurationFolder();
    }

    public interface IActivate
    {
        void Activate();
        void Deactivate();
        bool CanUserDeactivate { get; }
        IEnumerable<string> DefaultAutomationServer { get; }
        IEnumerable<string> FileAssociations { get; }
        bool IsActive { get; }
        bool StartMenuEntry { get; }
    }

    public interface IActivateDynamic
    {
        bool CanActivate();
        bool CanDeactivate();
    }
}

namespace torneTec.SessionManager.Interfaces.Services
{
    public interface IComRegistration
    {
        void RegisterComServer(string executablePath);
        void UnregisterProgID(string progID);
    }

    public interface IFileAssociations
    {
    }

    public interface IEnvironmentAccess32
    {
        RegistryKey OpenRegistryKey(RegistryHive hive, string name);
    }

    public interface IEnvironmentAccess64
    {
        RegistryKey OpenRegistryKey(RegistryHive hive, string name);
    }
}

namespace torneTec.SessionManager.Interfaces.Support
{
    public enum SupportCategory
    {
        General,
        ProductDependencies,
        InstallSettings,
        InstallationSettings,
        LogFiles,
        UserSettings,
        ApplicationSecurity,
        sccMisc,
        scPythonWrapperDependencyInfo
    }

    public interface ISupportPlugin
    {
        bool CollectableWhenInactive { get; }
        IEnumerable<SupportCategory> ExcludedCategories { get; }
        bool GetSupportRelevance(IProduct product);
        void Initialize(IInstallationSet installationSet, IServiceProvider supportServices);
        IEnumerable<ISupportInformation> SupportInformationList { get; }
    }

    public interface ISupportInformation
    {
        SupportCategory Category { get; }
        string DisplayName { get; }
        string Documentation { get; }
        string DisplayRepresentation { get; }
        IEnumerable<string> Files { get; }
        string XMLRepresentation { get; }
    }

    public interface ICollectSupportInformation
    {
        void CollectNow();
        bool IsCollected { get; }
    }
}

namespace torneTec.SessionManager.Interfaces.Support.Services
{
    /// <summary>Lists the files matching SearchPatterns in RootFolders.</summary>
    public interface IFileListService
    {
        string[] RootFolders { get; set; }
        string[] SearchPatterns { get; set; }
        bool SearchRecursively { get; set; }
        string DisplayRepresentation { get; }
        IEnumerable<string> Files { get; }
        string XMLRepresentation { get; }
    }

    public interface IDependencyInfoService : ICollectSupportInformation
    {
        string[] RootFolders { get; set; }
        string[] SearchPatterns { get; set; }
        bool SearchRecursively { get; set; }
        string DisplayRepresentation { get; }
        string XMLRepresentation { get; }
    }

    public interface IRegistryInfoService64
    {
        RegistryHive BaseKey { get; set; }
        string SubKey { get; set; }
        bool Recursive { get; set; }
        string DisplayRepresentation { get; }
        string XMLRepresentation { get; }
    }

    /// <summary>Lists manifest collector log files; the service has a default search pattern.</summary>
    public interface IManifestLogFileListService : ICollectSupportInformation
    {
        string[] RootFolders { get; set; }
        bool SearchRecursively { get; set; }
        string DisplayRepresentation { get; }
        IEnumerable<string> Files { get; }
        string XMLRepresentation { get; }
    }

    public interface IManifestResourceInfoService : ICollectSupportInformation
    {
        string[] RootFolders { get; set; }
        string[] SearchPatterns { get; set; }
        bool SearchRecursively { get; set; }
        string DisplayRepresentation { get; }
        string XMLRepresentation { get; }
    }
}
