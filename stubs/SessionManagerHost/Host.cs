// Stand-in for the session manager, the host program that loads the plug-ins. It does the host's part
// and no more: it loads one plug-in assembly, builds the installation set the plug-in belongs to, creates
// the plug-in's SessionManagerPlugin, calls InitPlugin and runs one command, printing what the plug-in
// computed.
//   mono SessionManagerHost.exe PLUGIN.dll products|activate|deactivate|active|reset|support
//   mono SessionManagerHost.exe PLUGIN.dll decrypt|remove FILE
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace torneTec.SessionManagerHost
{
    public class Host
    {
        private readonly TextWriter output;

        public Host(TextWriter output)
        {
            this.output = output;
        }

        /// <summary>The session manager of the last Run, with the plug-in's registered handlers.</summary>
        public HostSessionManager SessionManager { get; private set; }

        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: SessionManagerHost.exe PLUGIN.dll products|activate|deactivate|active|reset|support|decrypt FILE|remove FILE");
                return 2;
            }
            return new Host(Console.Out).Run(args[0], args[1], args.Length > 2 ? args[2] : null);
        }

        /// <summary>Loads the plug-in at pluginPath, initializes it and runs the command; 1 when the command failed.</summary>
        public int Run(string pluginPath, string command, string file)
        {
            try
            {
                Assembly plugin = Assembly.LoadFile(Path.GetFullPath(pluginPath));
                // The plug-in lies in <root>/InstallationSet/SessionManagerPlugins.
                DirectoryInfo setFolder = new FileInfo(plugin.Location).Directory.Parent;
                DirectoryInfo infoFolder = setFolder.GetDirectories().First(folder => string.Equals(folder.Name, "Info", StringComparison.OrdinalIgnoreCase));
                SessionManager = new HostSessionManager(setFolder.Parent.FullName, Path.Combine(infoFolder.FullName, "InstallationSetInstance.xml"));
                Type pluginType = plugin.GetTypes().First(type => type.Name == "SessionManagerPlugin" && Reflect.Implements(type, "IInstallationSet"));
                SessionManager.Plugin = Activator.CreateInstance(pluginType);
                Reflect.Call(SessionManager.Plugin, "InitPlugin", SessionManager);
                output.WriteLine($"Installation set {SessionManager.InstallationSet.GUID} at {SessionManager.InstallationSet.RootDirectory}");
                switch (command)
                {
                    case "products": Products(); break;
                    case "activate": Reflect.Call(SessionManager.Plugin, "Activate"); Active(); break;
                    case "deactivate": Reflect.Call(SessionManager.Plugin, "Deactivate"); Active(); break;
                    case "active": Active(); break;
                    case "reset": Reset(); break;
                    case "support": Support(plugin); break;
                    case "decrypt": Encryption("OnFileDecrypted", file); break;
                    case "remove": Encryption("OnFileRemoving", file); break;
                    default: throw new ArgumentException("Unknown command: " + command);
                }
                return 0;
            }
            catch (Exception e)
            {
                output.WriteLine($"{e.GetType().Name}: {e.Message}");
                return 1;
            }
        }

        private void Products()
        {
            foreach (Product product in SessionManager.InstallationSet.Products)
            {
                output.WriteLine($"Product {product.UniqueName} {product.MajorVersion}.{product.MinorVersion}");
                object pluginProduct = Reflect.Call(SessionManager.Plugin, "GetProduct", product.UniqueName);
                output.WriteLine("  GetProduct: " + (pluginProduct?.GetType().FullName ?? "null"));
                if (pluginProduct == null)
                {
                    continue;
                }
                object startupInfo = Reflect.Call(pluginProduct, "CanStart");
                output.WriteLine($"  CanStart: {Reflect.Call(startupInfo, "CanStart")} ({Reflect.Call(startupInfo, "StartupRejectionReason")})");
                if (Reflect.Implements(startupInfo.GetType(), "IProductStartupAdditonalInfo"))
                {
                    foreach (object key in (IEnumerable)Reflect.Call(startupInfo, "AvailableKeys"))
                    {
                        output.WriteLine($"  Info {key}: {Reflect.Call(startupInfo, "GetInfoItem", key)}");
                    }
                }
                output.WriteLine($"  IsRunning: {Reflect.Call(pluginProduct, "IsRunning")}");
                if (Reflect.Implements(pluginProduct.GetType(), "IMatlabDependentProduct"))
                {
                    try
                    {
                        output.WriteLine($"  Configuration folder: {Reflect.Call(pluginProduct, "GetProductConfigurationFolder")}");
                    }
                    catch (Exception e)
                    {
                        output.WriteLine($"  Configuration folder: {e.GetType().Name}: {e.Message}");
                    }
                }
            }
        }

        private void Active()
        {
            object plugin = SessionManager.Plugin;
            output.WriteLine($"IsActive: {Reflect.Call(plugin, "IsActive")}");
            output.WriteLine($"CanUserDeactivate: {Reflect.Call(plugin, "CanUserDeactivate")}");
            if (Reflect.Implements(plugin.GetType(), "IActivateDynamic"))
            {
                output.WriteLine($"CanActivate: {Reflect.Call(plugin, "CanActivate")}, CanDeactivate: {Reflect.Call(plugin, "CanDeactivate")}");
            }
            output.WriteLine("DefaultAutomationServer: " + string.Join(", ", ((IEnumerable)Reflect.Call(plugin, "DefaultAutomationServer")).Cast<object>()));
            output.WriteLine("FileAssociations: " + string.Join(", ", ((IEnumerable)Reflect.Call(plugin, "FileAssociations")).Cast<object>()));
        }

        /// <summary>Resets each product of the set that restores factory settings.</summary>
        private void Reset()
        {
            foreach (Product product in SessionManager.InstallationSet.Products)
            {
                object pluginProduct = Reflect.Call(SessionManager.Plugin, "GetProduct", product.UniqueName);
                if (pluginProduct != null && Reflect.Implements(pluginProduct.GetType(), "IRestoreToFactorySettings"))
                {
                    Reflect.Call(pluginProduct, "Reset");
                    output.WriteLine($"Reset: {product.UniqueName}");
                }
            }
        }

        private void Support(Assembly plugin)
        {
            Type supportType = plugin.GetTypes().FirstOrDefault(type => type.Name == "SupportPlugin" && Reflect.Implements(type, "ISupportPlugin"));
            if (supportType == null)
            {
                output.WriteLine("The plug-in has no SupportPlugin.");
                return;
            }
            object support = Activator.CreateInstance(supportType, true);
            foreach (Product product in SessionManager.InstallationSet.Products)
            {
                output.WriteLine($"Relevant for {product.UniqueName}: {Reflect.Call(support, "GetSupportRelevance", product)}");
            }
            Reflect.Call(support, "Initialize", SessionManager.InstallationSet, SessionManager);
            output.WriteLine($"CollectableWhenInactive: {Reflect.Call(support, "CollectableWhenInactive")}");
            output.WriteLine("ExcludedCategories: " + string.Join(", ", ((IEnumerable)Reflect.Call(support, "ExcludedCategories")).Cast<object>()));
            foreach (object item in (IEnumerable)Reflect.Call(support, "SupportInformationList"))
            {
                output.WriteLine($"[{Reflect.Call(item, "Category")}] {Reflect.Call(item, "DisplayName")}");
                if (Reflect.Implements(item.GetType(), "ICollectSupportInformation"))
                {
                    Reflect.Call(item, "CollectNow");
                }
                foreach (string line in ((string)Reflect.Call(item, "DisplayRepresentation")).Split('\n').Where(line => line.Length > 0))
                {
                    output.WriteLine("  " + line);
                }
                foreach (string supportFile in (IEnumerable)Reflect.Call(item, "Files"))
                {
                    output.WriteLine("  File: " + supportFile);
                }
            }
        }

        private void Encryption(string handlerMethod, string file)
        {
            string extension = Path.GetExtension(file).ToLowerInvariant();
            if (!SessionManager.Handlers.TryGetValue(extension, out var handler))
            {
                output.WriteLine($"No handler registered for {extension}");
                return;
            }
            output.WriteLine($"{handlerMethod}: {file}");
            Reflect.Call(handler, handlerMethod, file, new Logging());
        }
    }

    /// <summary>The host's logger handed to the encryption events.</summary>
    public class Logging : SessionManagerInterfaces.ILogging
    {
    }

    /// <summary>Calls a plug-in object through the session manager interface that declares the member.</summary>
    internal static class Reflect
    {
        internal static bool Implements(Type type, string interfaceName) => type.GetInterfaces().Any(candidate => candidate.Name == interfaceName && candidate.Namespace.StartsWith("torneTec.SessionManager"));

        internal static object Call(object target, string member, params object[] arguments)
        {
            foreach (Type type in target.GetType().GetInterfaces().Where(candidate => candidate.Namespace.StartsWith("torneTec.SessionManager")))
            {
                MethodInfo method = type.GetMethod(member) ?? type.GetProperty(member)?.GetGetMethod();
                if (method != null)
                {
                    try
                    {
                        return method.Invoke(target, arguments);
                    }
                    catch (TargetInvocationException e)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
            throw new MissingMemberException(target.GetType().FullName, member);
        }
    }
}
