/*
 * Tests the SystemDesk plug-in's product report, version lookup, activation, reset and support
 * items. Version() reaches into the plug-in by reflection to read the version kept by its product.
 * Activation and reset run through RunHost so that the registering executables and the host each
 * run in a process of their own. The support tests create files under the per-Guid AppData folders
 * and check each item's category, title and file list in the printed report.
 */
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using Xunit;

namespace torneTec.SessionManagerPlugins.Tests
{
    public class SystemDeskTests
    {
        /// <summary>The version the plug-in read in InitPlugin, kept by its product.</summary>
        private static string Version(Installation installation)
        {
            // Calls the plug-in's public GetProduct("SystemDesk") and then reads the private
            // instance field "version" on the result. Renaming that field breaks this helper.
            object plugin = installation.Host.SessionManager.Plugin;
            object product = plugin.GetType().GetMethod("GetProduct").Invoke(plugin, new object[] { "SystemDesk" });
            return (string)product.GetType().GetField("version", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(product);
        }

        [Fact]
        public void ProductVersionAndStartCheck()
        {
            // SystemDeskDocumentation is listed but has no product object, so the report shows
            // null for it.
            using (Installation installation = new Installation("SystemDesk", "SYSTEMDESK:5.3", "SystemDeskDocumentation:5.3"))
            {
                string output = installation.Run("products");
                Assert.Contains("Product SYSTEMDESK 5.3\n  GetProduct: torneTec.SystemDesk.SessionManagerPlugin.SystemDeskProduct\n  CanStart: True ()\n  IsRunning: False\n", output);
                Assert.Contains("Product SystemDeskDocumentation 5.3\n  GetProduct: null", output);
                Assert.Equal("5.3", Version(installation));

                // With the process running, CanStart becomes False and carries the reason in
                // brackets.
                installation.StartProcess("Bin/SystemDesk");
                Assert.Contains("CanStart: False (SystemDesk is already running)\n  IsRunning: True\n", installation.Run("products"));
            }
        }

        [Fact]
        public void VersionFallsBackTo30()
        {
            // No product entries are given, so InitPlugin finds no version and the product keeps
            // 3.0.
            using (Installation installation = new Installation("SystemDesk"))
            {
                installation.Run("products");
                Assert.Equal("3.0", Version(installation));
                // The rewritten instance file has a Product element with only UniqueName and no
                // version, and the version still falls back to 3.0.
                File.WriteAllText(Path.Combine(installation.Root, "InstallationSet", "Info", "InstallationSetInstance.xml"), "<InstallationSetInstance GUID=\"{0}\"><Product UniqueName=\"SystemDesk\" /></InstallationSetInstance>");
                installation.Run("products");
                Assert.Equal("3.0", Version(installation));
            }
        }

        [Fact]
        public void ActivationAndResetRunTheExecutables()
        {
            using (Installation installation = new Installation("SystemDesk", "SystemDesk:5.3"))
            {
                installation.StandIn("Bin/SystemDesk.exe");
                installation.StandIn("Bin/SystemDeskProtocolHandler.exe");
                // The programs register in processes of their own, so the host runs as one too and
                // reads the registration back.
                try
                {
                    Assert.Contains("IsActive: False\n", installation.RunHost("active"));
                    // The expected text fixes the order: SystemDesk.exe registers before the
                    // protocol handler, and both run before IsActive is read back.
                    Assert.Contains("SystemDesk.exe -register\nSystemDeskProtocolHandler.exe -register\nIsActive: True\nCanUserDeactivate: True\nDefaultAutomationServer: SystemDesk.Application\nFileAssociations: .sdp\n", installation.RunHost("activate"));
                    Assert.Contains("SystemDesk.exe -reset\nReset: SystemDesk\n", installation.RunHost("reset"));
                }
                finally
                {
                    // Deactivation sits in finally so that -unregister runs for both executables
                    // even when an earlier assert fails.
                    Assert.Contains("SystemDesk.exe -unregister\nSystemDeskProtocolHandler.exe -unregister\nIsActive: False\n", installation.RunHost("deactivate"));
                }
            }
        }

        [Fact]
        public void SupportListsTheNineItems()
        {
            using (Installation installation = new Installation("SystemDesk", "SystemDesk:5.3"))
            {
                // The common folder is keyed by the installation's Guid, as are the roaming and
                // local "SystemDesk <Guid>" folders below.
                string common = installation.Owns(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torneTec", installation.Guid));
                string roaming = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "torneTec");
                string local = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "torneTec");
                string executable = installation.File("Bin/SystemDesk.exe");
                string typeLibrary = installation.File("Bin/SystemDesk.tlb");
                string setupLog = installation.File(Path.Combine(common, "torneTecInstaller", "Setup.log"));
                string license = installation.File(Path.Combine(common, "License.dat"));
                string log = installation.File(Path.Combine(installation.Owns(Path.Combine(roaming, "SystemDesk " + installation.Guid)), "SystemDesk.log"));
                string cache = installation.File(Path.Combine(installation.Owns(Path.Combine(local, "SystemDesk " + installation.Guid)), "Cache.xml"));
                // The Version value set here is the one that the common registry settings item
                // prints.
                installation.Key(Registry.LocalMachine, @"SOFTWARE\torneTec\SystemDesk").SetValue("Version", "5.3");

                string output = installation.Run("support");
                Assert.Contains("Relevant for SystemDesk: True", output);
                Assert.Contains($"[ApplicationResource] SystemDesk dependency information\n  File: {executable}, File version: 0.0.0.0,\n", output);
                Assert.Contains("[Registry] SystemDesk common registry settings\n", output);
                Assert.Contains("  \"Version\"=\"5.3\"\n", output);
                Assert.Contains("[Registry] Setup configuration file\n  " + Path.Combine(installation.Root, "InstallationSet", "Info", "InstallationSetInstance.xml"), output);
                // The files that File creates here without content are shown as 6 bytes; the same
                // size appears for every listed file.
                Assert.Contains($"[Registry] Setup log files\n  {setupLog} (6 bytes)\n  File: {setupLog}\n", output);
                Assert.Contains($"[ConfigurationData] SystemDesk type libraries\n  {typeLibrary} (6 bytes)\n  File: {typeLibrary}\n", output);
                Assert.Contains($"[License] SystemDesk license files\n  {license} (6 bytes)\n  File: {license}\n", output);
                Assert.Contains($"[UserReport] SystemDesk log files\n  {log} (6 bytes)\n  File: {log}\n", output);
                // The AppData item lists the roaming log before the local cache file.
                Assert.Contains($"[AppData] SystemDesk application data files\n  {log} (6 bytes)\n  {cache} (6 bytes)\n", output);
                // The SQL Server item is listed even though this test creates no files for it.
                Assert.Contains("[Database] SQL Server log files\n  No files\n", output);
            }
        }

        [Fact]
        public void SupportShowsTheNoFilesTexts()
        {
            using (Installation installation = new Installation("SystemDesk", "SystemDesk:5.3"))
            {
                // A fresh installation with no files created makes each file item print its "No
                // files" text.
                string output = installation.Run("support");
                Assert.Contains("[AppData] SystemDesk application data files\n  No files\n", output);
                Assert.Contains("[Registry] Setup log files\n  No files\n", output);
                Assert.Contains("[ConfigurationData] SystemDesk type libraries\n  No files\n", output);
                Assert.Contains("[License] SystemDesk license files\n  No files\n", output);
            }
        }
    }
}
