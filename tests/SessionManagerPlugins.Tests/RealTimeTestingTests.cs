/*
 * Drives the RealTimeTesting plug-in through Installation fixtures that are laid out as on Linux.
 * Activation state is held in one absolute .pth file shared by every installation, so the tests
 * read and write that file directly to decide which installation counts as active. Later tests
 * build 5.2 settings files and registry keys and check the support report's OK and INCORRECT
 * texts. The last two tests create individual support items by type name, passing the copied
 * settings XML and folder paths, and call CollectNow before reading their output.
 */
using System;
using System.IO;
using Microsoft.Win32;
using torneTec.SessionManager.Interfaces.Support;
using Xunit;

namespace torneTec.SessionManagerPlugins.Tests
{
    public class RealTimeTestingTests
    {
        /// <summary>
        /// The path is absolute and outside any installation root, so two installations in one test
        /// share it.
        /// </summary>
        private const string PthFile = "/usr/local/lib/python3.12/dist-packages/realtimetesting.pth";

        /// <summary>Laid out as on Linux: the root's name holds the release in lower case without hyphens.</summary>
        private static Installation Install()
        {
            // The third argument is the folder that the settings XML is copied into on the next
            // line, and Xml() rebuilds the same relative path.
            Installation installation = Installation.At("RealTimeTesting", "torneTec/rls2024a", "installationset/sessionmanagerplugins", "RealTimeTesting:5.3");
            // The XML is taken from the test assembly's output folder. If its name or target
            // folder changes here, Xml() must change with it.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RealTimeTesting_5.3.xml"), Path.Combine(installation.Root, "installationset", "sessionmanagerplugins", "RealTimeTesting_5.3.xml"));
            // The dist-packages folder is created before Preserve is called and before any
            // activation writes the .pth file into it.
            Directory.CreateDirectory(Path.GetDirectoryName(PthFile));
            installation.Preserve(PthFile);
            return installation;
        }

        /// <summary>
        /// Passed as the first constructor argument to the support items that the last two tests
        /// create by type name.
        /// </summary>
        private static string Xml(Installation installation) => Path.Combine(installation.Root, "installationset", "sessionmanagerplugins", "RealTimeTesting_5.3.xml");

        [Fact]
        public void ProductAndActivation()
        {
            using (Installation installation = Install())
            {
                // Deleting the shared file first makes the installation start inactive, which
                // gives IsActive False, CanActivate True and CanDeactivate False.
                File.Delete(PthFile);
                Assert.Contains("GetProduct: torneTec.RealTimeTesting.SessionManagerPlugin.Product\n  CanStart: True ()\n  IsRunning: False\n", installation.Run("products"));
                Assert.Contains("IsActive: False\nCanUserDeactivate: False\nCanActivate: True, CanDeactivate: False\nDefaultAutomationServer: RealTimeTestManagerServer.RealTimeTestManagerServer\n", installation.Run("active"));

                // The server executable does not exist yet, so activation fails with
                // FileNotFoundException and the following assert shows that no .pth file is
                // written.
                Assert.Contains("FileNotFoundException: RTT Server executable does not exist", installation.Run("activate"));
                Assert.False(File.Exists(PthFile));

                // Once main/bin/RealTimeTestManagerServer exists, activation succeeds and writes
                // this installation's main/python folder as the whole .pth content. Trim drops the
                // surrounding whitespace before the comparison.
                installation.File("main/bin/RealTimeTestManagerServer");
                Assert.Contains("IsActive: True", installation.Run("activate"));
                Assert.Equal(Path.Combine(installation.Root, "main", "python"), File.ReadAllText(PthFile).Trim());
            }
        }

        [Fact]
        public void OnlyTheInstallationInThePthFileIsActive()
        {
            using (Installation installation = Install())
            using (Installation other = Install())
            {
                // Activating this installation puts its python folder in the shared file, so the
                // other installation reads itself as inactive and its support check reports
                // deactivated.
                installation.File("main/bin/RealTimeTestManagerServer");
                installation.Run("activate");
                Assert.Contains("IsActive: False", other.Run("active"));
                Assert.Contains("PTH file settings: InstallationSet is deactivated.", other.Run("support"));
                Assert.Contains("PTH file settings: OK", installation.Run("support"));

                string python = Path.Combine(installation.Root, "main", "python");
                // The file now holds this installation's folder first, followed by the other's.
                // The installation still reads as active, but support reports INCORRECT because
                // the full text differs from the single nominal line.
                File.WriteAllText(PthFile, python + "\n" + Path.Combine(other.Root, "main", "python") + "\n");
                Assert.Contains("IsActive: True", installation.Run("active"));
                // The actual value is printed across both lines of the file, with the report's
                // indent before the second line.
                Assert.Contains($"PTH file settings: INCORRECT\n  \tPTH file value is incorrect:\n  \t\tactual value: {python}\n  {Path.Combine(other.Root, "main", "python")}\n  \t\tnominal value: {python}\n", installation.Run("support"));
            }
        }

        [Fact]
        public void InstallationCheckReportsMissingDependencies()
        {
            using (Installation installation = Install())
            {
                installation.File("main/bin/RealTimeTestManagerServer");
                installation.File("main/python/rtt/__init__.py");
                // The dependency check expects global/license/rtt.lic. It is not created yet, so
                // Dependencies lists it as not found.
                string license = Path.Combine(installation.Root, "global", "license", "rtt.lic");
                string output = installation.Run("support");
                Assert.Contains("Relevant for RealTimeTesting: True", output);
                Assert.Contains($"[sccMisc] Information of RTT MServer Python Wrapper installation Check\n  Dependencies: INCORRECT\n  \tFile '{license}' not found.\n", output);

                // Creating the license file is enough to turn the dependency check to OK.
                installation.File(license);
                Assert.Contains("[sccMisc] Information of RTT MServer Python Wrapper installation Check\n  Dependencies: OK\n", installation.Run("support"));
            }
        }

        [Fact]
        public void PreviousVersionCheckReportsMissingFileAndTheInstallationsSettings()
        {
            using (Installation installation = Install())
            {
                // The previous-version check looks for global/RealTimeTesting_5.2.xml and reports
                // INCORRECT while that file is absent.
                string previous = Path.Combine(installation.Root, "global", "RealTimeTesting_5.2.xml");
                Assert.Contains($"Previous version check: INCORRECT\n  \tFile '{previous}' not found.\n", installation.Run("support"));

                string guid = installation.Guid;
                // Describes one 32-bit HKLM key for 5.2. Its GUID value is checked against this
                // installation's Guid, its Language value only has to exist, and it lists one
                // license file under Global.
                installation.File(previous, "<RttInstallationSettings><InstallationSettings><RegistrySettings>"
                    + @"<Key BaseKey=""HKEY_LOCAL_MACHINE"" Platform=""x86"" Name=""SOFTWARE\torneTec\RealTimeTesting\Installations\5.2"" CheckExist=""true"">"
                    + $@"<Value Name=""GUID"" CheckExist=""true"" CheckValue=""true"">{guid}</Value><Value Name=""Language"" CheckExist=""true"">en</Value></Key>"
                    + "</RegistrySettings></InstallationSettings><Dependencies><Files>"
                    + @"<File Path=""Global"" Check=""true"">license/rtt52.lic</File></Files></Dependencies></RttInstallationSettings>");
                // With the file present but no matching registry data, the check is OK and reports
                // that no 5.2 installation was found.
                Assert.Contains($"Previous version check: OK\n  Previous version check file: {previous}\n  \tNo Real-Time Testing 5.2 installation found.\n", installation.Run("support"));

                // The Registry32 view matches Platform="x86" in the settings file written above.
                RegistryKey machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                // A key named by this installation's Guid is created under InstallationInstances
                // before the 5.2 key. The output then shows the detailed registry and dependency
                // results asserted below.
                installation.Key(machine, @"SOFTWARE\torneTec\InstallationInformation\InstallationInstances\" + guid);
                // The GUID written here is not the installation's Guid, so the report shows it as
                // the actual value and the Guid as the nominal value. Language is never set, so it
                // is reported as not found.
                installation.Key(machine, @"SOFTWARE\torneTec\RealTimeTesting\Installations\5.2").SetValue("GUID", "{00000000-0000-0000-0000-000000000000}");
                string output = installation.Run("support");
                Assert.Contains($"\t\tRegistry value 'HKEY_LOCAL_MACHINE\\SOFTWARE\\torneTec\\RealTimeTesting\\Installations\\5.2\\GUID' is incorrect:\n  \t\t\tactual value: {{00000000-0000-0000-0000-000000000000}}\n  \t\t\tnominal value: {guid}\n", output);
                Assert.Contains("\t\tRegistry value 'HKEY_LOCAL_MACHINE\\SOFTWARE\\torneTec\\RealTimeTesting\\Installations\\5.2\\Language' not found.", output);
                // Path="Global" resolves to <parent of root>\RealTimeTesting\Global, and the
                // relative name is appended with its forward slash unchanged.
                Assert.Contains($"\tDependencies: INCORRECT\n  \t\tFile '{Path.GetDirectoryName(installation.Root)}\\RealTimeTesting\\Global\\license/rtt52.lic' not found.", output);
            }
        }

        [Fact]
        public void WindowsOnlyItemsCollectRegistryDependenciesAndManifests()
        {
            using (Installation installation = Install())
            {
                // "products" is run before Host.SessionManager is read and passed to each item
                // below as its IServiceProvider.
                installation.Run("products");
                IServiceProvider services = installation.Host.SessionManager;
                // global sits under the root, and programFiles is the root's parent folder. These
                // are the path arguments of the item constructors.
                string root = installation.Root, global = Path.Combine(root, "global"), programFiles = Path.GetDirectoryName(root);
                // The InstallationRoot value appears in RegistryInfo's display in .reg form, with
                // every backslash doubled.
                installation.Key(Registry.LocalMachine, @"SOFTWARE\torneTec\RealTimeTesting\Installations\5.3").SetValue("InstallationRoot", root);
                ISupportInformation registry = (ISupportInformation)installation.Create("torneTec.RealTimeTesting.SessionManagerPlugin.Support.InstallationSettings.RegistryInfo", Xml(installation), services);
                Assert.Contains($"\"InstallationRoot\"=\"{root.Replace("\\", "\\\\")}\"", registry.DisplayRepresentation);

                // "$Revision: 1742 $" is reported as file version 1742. The helper's line has no
                // closing "$" and is reported as 0.0.0.0.
                string init = installation.File("main/python/rtt/__init__.py", "__version__ = \"$Revision: 1742 $\"");
                string helper = installation.File("main/python/rtt/helper.py", "# $Revision: 99");
                ISupportInformation dependencies = (ISupportInformation)installation.Create("torneTec.RealTimeTesting.SessionManagerPlugin.Support.Dependencies.DependencyInfo", Xml(installation), root, global, programFiles, services);
                ((ICollectSupportInformation)dependencies).CollectNow();
                Assert.Contains($"File: {init}, File version: 1742,", dependencies.DisplayRepresentation);
                Assert.Contains($"File: {helper}, File version: 0.0.0.0,", dependencies.DisplayRepresentation);

                // A .manifest file beside the .exe makes the display show the executable line
                // followed by the manifest text, exactly as given.
                string server = installation.File("main/bin/RealTimeTestManagerServer.exe");
                installation.File("main/bin/RealTimeTestManagerServer.exe.manifest", "<assembly manifestVersion=\"1.0\" />");
                string log = installation.File("main/log/ManifestCollector.log");
                ISupportInformation manifests = (ISupportInformation)installation.Create("torneTec.RealTimeTesting.SessionManagerPlugin.Support.Manifest.ExecutableManifests", Xml(installation), root, global, services);
                ((ICollectSupportInformation)manifests).CollectNow();
                Assert.Equal($"Executable: {server}\n<assembly manifestVersion=\"1.0\" />\n", manifests.DisplayRepresentation);
                // Only main/log/ManifestCollector.log was created, so Files holds exactly that one
                // path.
                ISupportInformation logs = (ISupportInformation)installation.Create("torneTec.RealTimeTesting.SessionManagerPlugin.Support.Manifest.ManifestCollectorLogs", Xml(installation), root, global, services);
                ((ICollectSupportInformation)logs).CollectNow();
                Assert.Equal(new[] { log }, logs.Files);

                // SetupConfigFiles is given a Windows-style root under installation.Top and finds
                // InstallationSet/Info/InstallationSetInstance.xml there.
                string windowsRoot = Path.Combine(installation.Top, "RealTimeTesting", "5.3");
                string instance = installation.File(Path.Combine(windowsRoot, "InstallationSet", "Info", "InstallationSetInstance.xml"));
                ISupportInformation setup = (ISupportInformation)installation.Create("torneTec.RealTimeTesting.SessionManagerPlugin.Support.InstallationSettings.SetupConfigFiles", windowsRoot, global, programFiles, installation.Guid, services);
                Assert.Equal(new[] { instance }, setup.Files);
            }
        }

        [Fact]
        public void WindowsOnlyItemsShowTheirNoInformationTexts()
        {
            using (Installation installation = Install())
            {
                // No 5.3 registry key or manifest files are created here, so the items fall back
                // to their fixed placeholder texts.
                installation.Run("products");
                IServiceProvider services = installation.Host.SessionManager;
                ISupportInformation registry = (ISupportInformation)installation.Create("torneTec.RealTimeTesting.SessionManagerPlugin.Support.InstallationSettings.RegistryInfo", Xml(installation), services);
                Assert.Equal("#no information#", registry.DisplayRepresentation);
                ISupportInformation manifests = (ISupportInformation)installation.Create("torneTec.RealTimeTesting.SessionManagerPlugin.Support.Manifest.ExecutableManifests", Xml(installation), installation.Root, Path.Combine(installation.Root, "global"), services);
                ((ICollectSupportInformation)manifests).CollectNow();
                Assert.Equal("#no manifest information#", manifests.DisplayRepresentation);
            }
        }
    }
}
