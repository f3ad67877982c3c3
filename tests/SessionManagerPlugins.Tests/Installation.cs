using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Win32;
using torneTec.SessionManagerHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace torneTec.SessionManagerPlugins.Tests
{
    /// <summary>
    /// A plug-in laid out as installed in a temporary folder, started through the host stand-in. The folders
    /// and processes it makes are removed on Dispose.
    /// </summary>
    public sealed class Installation : IDisposable
    {
        private readonly List<Process> processes = new List<Process>();
        private readonly List<Action> undo = new List<Action>();

        /// <param name="plugin">The plug-in's folder name under src, e.g. AutomationDesk.</param>
        /// <param name="rootPath">The installation root below the temporary folder.</param>
        /// <param name="products">UniqueName:Version of each product of the set.</param>
        private Installation(string plugin, string rootPath, string pluginFolder, string[] products)
        {
            Top = Path.Combine(Path.GetTempPath(), "smtest-" + System.Guid.NewGuid().ToString("N"));
            Owns(Top);
            // The user's application data folders lie in this folder too.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Top, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Top, "data"));
            Root = Path.Combine(Top, rootPath);
            Guid = "{" + System.Guid.NewGuid().ToString().ToUpperInvariant() + "}";
            string plugins = Path.Combine(Root, pluginFolder);
            Directory.CreateDirectory(plugins);
            string dll = "torneTec." + plugin + ".SessionManagerPlugin.dll";
            PluginPath = Path.Combine(plugins, dll);
            System.IO.File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dll), PluginPath);
            string info = Path.Combine(Path.GetDirectoryName(plugins), "Info");
            Directory.CreateDirectory(info);
            System.IO.File.WriteAllText(Path.Combine(info, "InstallationSetInstance.xml"),
                $"<InstallationSetInstance GUID=\"{Guid}\" Release=\"RLS2024-A\" Platform=\"x64\">"
                + string.Concat(products.Select(product => $"<Product UniqueName=\"{product.Split(':')[0]}\" Version=\"{product.Split(':')[1]}\" />"))
                + "</InstallationSetInstance>");
        }

        public Installation(string plugin, params string[] products) : this(plugin, "Product 2024-A", "InstallationSet/SessionManagerPlugins", products)
        {
        }

        /// <summary>An installation whose root and plug-in folder are given.</summary>
        public static Installation At(string plugin, string rootPath, string pluginFolder, params string[] products) => new Installation(plugin, rootPath, pluginFolder, products);

        public string Top { get; }

        public string Root { get; }

        public string Guid { get; }

        public string PluginPath { get; }

        /// <summary>The host of the last Run.</summary>
        public Host Host { get; private set; }

        /// <summary>Runs one host command on this installation and returns what the host printed.</summary>
        public string Run(string command, string file = null)
        {
            StringWriter output = new StringWriter();
            Host = new Host(output);
            Host.Run(PluginPath, command, file);
            return output.ToString();
        }

        /// <summary>Writes a file below the installation root, or at an absolute path that is then cleaned up.</summary>
        public string File(string path, string text = "sample")
        {
            string full = Path.Combine(Root, path);
            if (Path.IsPathRooted(path))
            {
                Owns(path);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            System.IO.File.WriteAllText(full, text);
            return full;
        }

        /// <summary>Creates a registry key that is deleted on Dispose, with the parents this made.</summary>
        public RegistryKey Key(RegistryKey baseKey, string path)
        {
            string created = null;
            for (string key = path; key.Length > 0 && baseKey.OpenSubKey(key) == null; key = key.Substring(0, Math.Max(0, key.LastIndexOf('\\'))))
            {
                created = key;
            }
            if (created != null)
            {
                undo.Add(() => baseKey.DeleteSubKeyTree(created, false));
            }
            return baseKey.CreateSubKey(path);
        }

        /// <summary>Creates a type of the installed plug-in, public or not, as the plug-in itself would.</summary>
        public object Create(string typeName, params object[] arguments) =>
            Activator.CreateInstance(Assembly.LoadFile(PluginPath).GetType(typeName, true), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, arguments, null);

        /// <summary>Runs the host stand-in as its own process, as the README starts it, and returns its output.</summary>
        public string RunHost(string command)
        {
            string host = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SessionManagerHost.exe");
            ProcessStartInfo start = new ProcessStartInfo("mono", $"\"{host}\" \"{PluginPath}\" {command}") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>Restores a file outside the installation as it was before, on Dispose.</summary>
        public string Preserve(string path)
        {
            byte[] before = System.IO.File.Exists(path) ? System.IO.File.ReadAllBytes(path) : null;
            undo.Add(() =>
            {
                if (before != null)
                {
                    System.IO.File.WriteAllBytes(path, before);
                }
                else if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
            });
            return path;
        }

        /// <summary>Deletes the given folder or file on Dispose.</summary>
        public string Owns(string path)
        {
            undo.Add(() =>
            {
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                else if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
            });
            return path;
        }

        /// <summary>Starts a native program copied under the given name below the root.</summary>
        public void StartProcess(string path)
        {
            string program = Path.Combine(Root, path);
            Directory.CreateDirectory(Path.GetDirectoryName(program));
            System.IO.File.Copy("/bin/sleep", program);
            processes.Add(Process.Start(new ProcessStartInfo(program, "60") { UseShellExecute = false }));
            System.Threading.Thread.Sleep(300);
        }

        /// <summary>Copies the program stand-in below the root under the given name.</summary>
        public string StandIn(string path)
        {
            string program = Path.Combine(Root, path);
            Directory.CreateDirectory(Path.GetDirectoryName(program));
            System.IO.File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProgramStandIn.exe"), program);
            string interfaces = Path.Combine(Path.GetDirectoryName(program), "torneTec.SessionManager.Interfaces.dll");
            if (!System.IO.File.Exists(interfaces))
            {
                System.IO.File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "torneTec.SessionManager.Interfaces.dll"), interfaces);
            }
            return program;
        }

        public void Dispose()
        {
            foreach (Process process in processes)
            {
                process.Kill();
                process.WaitForExit();
            }
            undo.ForEach(action => action());
        }
    }
}
