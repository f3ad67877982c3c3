// Stand-in for the session manager's interface assembly, older namespace torneTec.SessionManagerInterfaces.
// Only the types and members that the plug-ins on this namespace call or implement, and that the host
// stand-in (stubs/SessionManagerHost) calls.
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace torneTec.SessionManagerInterfaces
{
    /// <summary>The host; the plug-ins also ask it for services as an IServiceProvider.</summary>
    public interface ISessionManager
    {
    }

    /// <summary>An installation set as the host knows it.</summary>
    public interface IInstallationSet
    {
        string RootDirectory { get; }
        string GUID { get; }
        IEnumerable<IProduct> Products { get; }
    }

    /// <summary>A product of an installation set as the host knows it.</summary>
    public interface IProduct
    {
        string UniqueName { get; }
        string RootDirectory { get; }
    }

    public interface IProductStartupInfo
    {
        bool CanStart { get; }
        string StartupRejectionReason { get; }
    }

    /// <summary>The host's logger handed to the encryption events.</summary>
    public interface ILogging
    {
    }

    /// <summary>Told when the host has decrypted a file or is about to remove one.</summary>
    public interface IEncryptionEvents
    {
        void OnFileDecrypted(string filepath, ILogging sessionManagerLogger);
        void OnFileRemoving(string filepath, ILogging sessionManagerLogger);
    }
}

namespace torneTec.SessionManagerInterfaces.Exceptions
{
    public class SessionManagerException : Exception
    {
        public SessionManagerException(string message, Exception innerException) : base(message, innerException) { }
    }
}

namespace torneTec.SessionManagerInterfaces.Plugins
{
    /// <summary>The plug-in's entry point, the type named SessionManagerPlugin.</summary>
    public interface IInstallationSet
    {
        void InitPlugin(ISessionManager sessionManager);
        IProduct GetProduct(string uniqueProductName);
        object GetInformation(object query);
        IEnumerable<ICustomConfigurator> CustomConfigurations { get; }
    }

    /// <summary>A product as the plug-in hands it to the host.</summary>
    public interface IProduct
    {
        IProductStartupInfo CanStart { get; }
        object GetInformation(object query);
        bool IsRunning { get; }
    }

    public interface ICustomConfigurator
    {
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

    public interface IRestoreToFactorySettings
    {
        void Reset();
    }
}

namespace torneTec.SessionManagerInterfaces.Services
{
    /// <summary>Keeps one encryption event handler per file extension.</summary>
    public interface IEncryptionHandlerRegistrar
    {
        void RegisterHandlerForExtension(string extension, IEncryptionEvents handler);
    }
}

namespace torneTec.SessionManagerInterfaces.Support
{
    public enum SupportCategory
    {
        Unknown,
        Other,
        Dependencies,
        InstallationSettings,
        Logging,
        Logfile,
        UserSettings,
        UserReport,
        ConfigurationData,
        AppData,
        Registry,
        ApplicationResource,
        Database,
        License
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

    public interface ISupportInformationRanking
    {
        bool IsBasicInformation { get; }
    }
}

namespace torneTec.SessionManagerInterfaces.Support.Services
{
    /// <summary>Lists the files matching SearchPatterns in RootFolders.</summary>
    public interface IFileListService : ICollectSupportInformation
    {
        string[] RootFolders { get; set; }
        string[] SearchPatterns { get; set; }
        bool SearchRecursively { get; set; }
        string DisplayRepresentation { get; }
        IEnumerable<string> Files { get; }
        string XMLRepresentation { get; }
    }

    public interface IDependencyInfoService : IFileListService
    {
    }

    public interface IManifestLogFileListService : IFileListService
    {
    }

    /// <summary>Renders registry keys below BaseKey named by RootKey.</summary>
    public interface IRegistryInfoService
    {
        RegistryKey BaseKey { get; set; }
        string RootKey { get; set; }
        string DisplayRepresentation { get; }
        string XMLRepresentation { get; }
    }
}
