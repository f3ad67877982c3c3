/*
 * Each test builds a throwaway installation of one plug-in through Installation, runs a host
 * command such as products, active, activate, deactivate or support through Run, and checks pieces
 * of the text the host printed. Files made with File and registry keys made with Key are undone
 * when the using block disposes the installation, so one test's leftovers do not reach the next.
 * Installation turns off parallel test runs for the assembly, which matters because these tests
 * share the real registry and process environment.
 */
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace torneTec.SessionManagerPlugins.Tests
{
    public class AutomationDeskTests
    {
        [Fact]
        public void ProductAndStartCheck()
        {
            // Both products are in the set, but only the first maps to a plug-in product: the
            // second prints "GetProduct: null".
            using (Installation installation = new Installation("AutomationDesk", "AutomationDesk:24.1", "AutomationDeskTutorial:24.1"))
            {
                string output = installation.Run("products");
                Assert.Contains("GetProduct: torneTec.AutomationDesk.SessionManagerPlugin.Products.AutomationDesk", output);
                Assert.Contains("CanStart: True ()", output);
                Assert.Contains("Info ProcessID: 0", output);
                Assert.Contains("IsRunning: False", output);
                Assert.Contains("Product AutomationDeskTutorial 24.1\n  GetProduct: null", output);
            }
        }

        [Fact]
        public void ActivationRegistersTheExecutableAndDeactivationUnregistersIt()
        {
            // A second installation with its own root and GUID shows that activation belongs to
            // one installation: the check on other.Run("active") expects it to stay inactive.
            using (Installation installation = new Installation("AutomationDesk", "AutomationDesk:24.1"))
            using (Installation other = new Installation("AutomationDesk", "AutomationDesk:24.1"))
            {
                // Key is called before activating so that the key activation fills is deleted on
                // Dispose; Key records the topmost missing part of the path and deletes that whole
                // tree.
                installation.Key(Registry.ClassesRoot, "AutomationDesk.TAM");
                Assert.Contains("IsActive: False", installation.Run("active"));

                Assert.Contains("IsActive: True", installation.Run("activate"));
                // The class ID is read from the default value that activation wrote, and its CLSID
                // key is then handed to Key for cleanup too.
                string clsid = (string)Registry.ClassesRoot.OpenSubKey(@"AutomationDesk.TAM\CLSID").GetValue(null);
                installation.Key(Registry.ClassesRoot, @"CLSID\" + clsid);
                string server = (string)Registry.ClassesRoot.OpenSubKey($@"CLSID\{clsid}\LocalServer32").GetValue(null);
                // The expected server path is lower-cased before comparing, so the registered path
                // must be stored in lower case.
                Assert.Equal(Path.Combine(installation.Root, @"Main\Bin\AutomationDesk.exe").ToLower(), server);
                Assert.Contains("IsActive: False", other.Run("active"));

                Assert.Contains("IsActive: False", installation.Run("deactivate"));
                // Deactivation has to remove the whole key, not just empty it.
                Assert.Null(Registry.ClassesRoot.OpenSubKey("AutomationDesk.TAM"));
            }
        }

        [Fact]
        public void SupportListsTheSixItemsWithTheirFiles()
        {
            using (Installation installation = new Installation("AutomationDesk", "AutomationDesk:24.1"))
            {
                // File writes the text "sample", which is why each listed file shows "(6 bytes)".
                string log = installation.File("Main/Log/AutomationDesk_ManifestCollector.log");
                string setupLog = installation.File("Setup/setup.ilg");
                string output = installation.Run("support");
                Assert.Contains("Relevant for AutomationDesk: True", output);
                Assert.Contains($"[General] Manifest Collector Logs\n  {log} (6 bytes)\n  File: {log}\n", output);
                Assert.Contains("[General] Executable Manifests Info\n  No executables were found\n", output);
                // The plug-in assembly itself is listed with file version 0.0.0.0.
                Assert.Contains($"[ProductDependencies] AutomationDesk specific DLL dependencies and versions for debugging\n  File: {installation.PluginPath}, File version: 0.0.0.0,\n", output);
                Assert.Contains("[InstallSettings] AutomationDesk common settings contain MATLAB version used, used license operating mode etc.\n", output);
                Assert.Contains($"[InstallSettings] Setup installation log\n  {setupLog} (6 bytes)\n  File: {setupLog}\n", output);
                // The Installation constructor writes InstallationSetInstance.xml into an Info
                // folder beside the plug-in folder.
                Assert.Contains("[InstallSettings] Setup Instance Information\n  " + Path.Combine(installation.Root, "InstallationSet", "Info", "InstallationSetInstance.xml"), output);
            }
        }

        [Fact]
        public void SupportShowsTheNoFilesTextsAndNothingForAnotherProduct()
        {
            // Here neither log file is written, so both file items print their empty texts. The
            // second installation holds only the other product, and its support output has no "["
            // at all, so it lists no items.
            using (Installation installation = new Installation("AutomationDesk", "AutomationDesk:24.1"))
            using (Installation tutorial = new Installation("AutomationDesk", "AutomationDeskTutorial:24.1"))
            {
                string output = installation.Run("support");
                Assert.Contains("[General] Manifest Collector Logs\n  No files\n", output);
                Assert.Contains("[InstallSettings] Setup installation log\n  No files\n", output);
                Assert.DoesNotContain("[", tutorial.Run("support"));
            }
        }
    }
}
