// Stand-ins for the session manager's support services, doing the work on this machine. Each one
// implements the interfaces of both namespaces where the plug-ins ask for it under both. Windows paths
// with backslashes are read with the separator of this machine.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security;
using Microsoft.Win32;
using torneTec.ConfigurationDeskRapidPro.SessionManagerPlugin.Support.Service;
using torneTec.SessionManager.Interfaces.Services;
using torneTec.SessionManager.Interfaces.Support.Services;
using Newer = torneTec.SessionManager.Interfaces;
using Older = torneTec.SessionManagerInterfaces;

namespace torneTec.SessionManagerHost
{
    /// <summary>Lists the files matching SearchPatterns in the existing RootFolders.</summary>
    public class FileListService : IFileListService, Older.Support.Services.IFileListService, Newer.Support.ICollectSupportInformation
    {
        public string[] RootFolders { get; set; } = new string[0];

        public string[] SearchPatterns { get; set; } = { "*.*" };

        public bool SearchRecursively { get; set; }

        public bool IsCollected { get; private set; }

        public void CollectNow()
        {
            IsCollected = true;
        }

        public IEnumerable<string> Files => RootFolders.Where(root => root != null).Select(LocalPath).Where(Directory.Exists)
            .SelectMany(root => SearchPatterns.Where(pattern => !string.IsNullOrEmpty(pattern))
                .SelectMany(pattern => Directory.GetFiles(root, pattern, SearchRecursively ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)))
            .Distinct().OrderBy(file => file, StringComparer.Ordinal).ToList();

        public string DisplayRepresentation => string.Concat(Files.Select(Describe));

        public string XMLRepresentation
        {
            get
            {
                string items = string.Concat(Files.Select(Describe).Where(text => text.Length > 0).Select(text => "<Item>" + SecurityElement.Escape(text.TrimEnd()) + "</Item>"));
                return items.Length == 0 ? string.Empty : "<Items>" + items + "</Items>";
            }
        }

        /// <summary>The text of one file in DisplayRepresentation; empty leaves the file out.</summary>
        protected virtual string Describe(string file) => $"{file} ({new FileInfo(file).Length} bytes)\n";

        internal static string LocalPath(string path) => Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path;
    }

    /// <summary>One line a file with its file version, 0.0.0.0 where the file has none.</summary>
    public class DependencyInfoService : FileListService, IDependencyInfoService, Older.Support.Services.IDependencyInfoService
    {
        protected override string Describe(string file)
        {
            string version = FileVersionInfo.GetVersionInfo(file).FileVersion;
            return $"File: {file}, File version: {(string.IsNullOrEmpty(version) ? "0.0.0.0" : version)},\n";
        }
    }

    /// <summary>Lists the manifest collector's log files.</summary>
    public class ManifestLogFileListService : FileListService, IManifestLogFileListService, Older.Support.Services.IManifestLogFileListService
    {
        public ManifestLogFileListService()
        {
            SearchPatterns = new[] { "*ManifestCollector*.log" };
        }
    }

    /// <summary>Shows the manifest of each matching executable, read from the .manifest file beside it.</summary>
    public class ManifestResourceInfoService : FileListService, IManifestResourceInfoService
    {
        protected override string Describe(string file)
        {
            string manifest = file + ".manifest";
            return File.Exists(manifest) ? $"Executable: {file}\n{File.ReadAllText(manifest).TrimEnd()}\n" : string.Empty;
        }
    }

    /// <summary>Renders a registry key of the 64-bit view, with its subkeys when Recursive.</summary>
    public class RegistryInfoService64 : IRegistryInfoService64
    {
        public RegistryHive BaseKey { get; set; } = RegistryHive.LocalMachine;

        public string SubKey { get; set; } = string.Empty;

        public bool Recursive { get; set; }

        private RegistryInfoServiceExtended Renderer => new RegistryInfoServiceExtended
        {
            BaseKey = RegistryKey.OpenBaseKey(BaseKey, RegistryView.Registry64),
            RootKey = SubKey,
            GetSubKeys = Recursive
        };

        public string DisplayRepresentation => Renderer.DisplayRepresentation;

        public string XMLRepresentation => Renderer.XMLRepresentation;
    }

    public class EnvironmentAccess32 : IEnvironmentAccess32
    {
        public RegistryKey OpenRegistryKey(RegistryHive hive, string name) => RegistryKey.OpenBaseKey(hive, RegistryView.Registry32).OpenSubKey(name);
    }

    public class EnvironmentAccess64 : IEnvironmentAccess64
    {
        public RegistryKey OpenRegistryKey(RegistryHive hive, string name) => RegistryKey.OpenBaseKey(hive, RegistryView.Registry64).OpenSubKey(name);
    }

    public class FileAssociations : IFileAssociations
    {
    }

    /// <summary>Keeps the handlers in the host's table, by lower-case extension.</summary>
    public class EncryptionHandlerRegistrar : Older.Services.IEncryptionHandlerRegistrar
    {
        private readonly IDictionary<string, Older.IEncryptionEvents> handlers;

        public EncryptionHandlerRegistrar(IDictionary<string, Older.IEncryptionEvents> handlers)
        {
            this.handlers = handlers;
        }

        public void RegisterHandlerForExtension(string extension, Older.IEncryptionEvents handler)
        {
            handlers[extension.ToLowerInvariant()] = handler;
        }
    }
}
