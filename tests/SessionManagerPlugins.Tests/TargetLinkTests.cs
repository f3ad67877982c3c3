/*
 * Tests the TargetLink plug-in. TargetLink and TargetLink_BS must each produce the same product
 * block, including the Matlab\Local configuration folder, while the documentation product yields
 * null. A missing Local folder is reported as a SessionManagerException with the path. The support
 * tests create log, preference and setup files under per-Guid folders and check which products are
 * relevant, the excluded category and each item's file list.
 */
using System;
using System.IO;
using Xunit;

namespace torneTec.SessionManagerPlugins.Tests
{
    public class TargetLinkTests
    {
        [Fact]
        public void BothProductNamesRunningAndConfigurationFolder()
        {
            using (Installation installation = new Installation("TargetLink", "TargetLink:5.3", "TargetLink_BS:5.3", "TargetLinkDocumentation:5.3"))
            {
                // Without this folder, the configuration line becomes the exception shown in the
                // second test.
                Directory.CreateDirectory(Path.Combine(installation.Root, "Matlab", "Local"));
                // Starting TlPreferencesEditor is enough for both product names to report
                // IsRunning: True.
                installation.StartProcess("Bin/TlPreferencesEditor");
                string output = installation.Run("products");
                // The same block is expected under both product names, so each of the two names
                // maps to the same product type.
                string product = "GetProduct: torneTec.TargetLink.SessionManagerPlugin.Products.TargetLink\n  CanStart: True ()\n  IsRunning: True\n"
                    + $"  Configuration folder: {installation.Root}\\Matlab\\Local\n";
                Assert.Contains("Product TargetLink 5.3\n  " + product, output);
                Assert.Contains("Product TargetLink_BS 5.3\n  " + product, output);
                Assert.Contains("Product TargetLinkDocumentation 5.3\n  GetProduct: null", output);
            }
        }

        [Fact]
        public void MissingMatlabLocalThrowsWithThePath()
        {
            using (Installation installation = new Installation("TargetLink", "TargetLink:5.3"))
            {
                string output = installation.Run("products");
                Assert.Contains("IsRunning: False", output);
                Assert.Contains($"Configuration folder: SessionManagerException: Unable to find the ’Local‘ installation: {installation.Root}\\Matlab\\Local is missing.", output);
            }
        }

        [Fact]
        public void SupportListsLogUserSettingsAndInstallationSettingsFiles()
        {
            using (Installation installation = new Installation("TargetLink", "TargetLink:5.3", "TargetLink_BS:5.3"))
            {
                // The common and local folders are both keyed by the installation's Guid, and the
                // files below are placed inside them.
                string common = installation.Owns(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torneTec", installation.Guid));
                string local = installation.Owns(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "torneTec", installation.Guid));
                string startupLog = installation.File(Path.Combine(common, "TargetLink", "5.3", "log", "TargetLinkStartup.log"));
                string propertyLog = installation.File(Path.Combine(common, "PropertyManager", "PropertyManager.log"));
                string preferences = installation.File(Path.Combine(local, "TargetLink", "Preferences.xml"));
                string installLog = installation.File(Path.Combine(common, "torneTecInstaller", "Install.log"));
                string setupLog = installation.File("Setup/setup.ilg");
                string output = installation.Run("support");
                // Only TargetLink is relevant, even though TargetLink_BS is installed.
                Assert.Contains("Relevant for TargetLink: True\nRelevant for TargetLink_BS: False\n", output);
                // UserSettings is reported as excluded, yet its item is still listed with files
                // below.
                Assert.Contains("ExcludedCategories: UserSettings\n", output);
                // The PropertyManager log is listed before the TargetLink startup log.
                Assert.Contains($"[LogFiles] TargetLink and PropertyManager log files\n  {propertyLog} (6 bytes)\n  {startupLog} (6 bytes)\n", output);
                Assert.Contains($"[UserSettings] TargetLink and PropertyManager user settings\n  {preferences} (6 bytes)\n  File: {preferences}\n", output);
                Assert.Contains($"[InstallSettings] Setup information file\n  {setupLog} (6 bytes)\n", output);
                Assert.Contains("[InstallSettings] Setup configuration file\n  " + Path.Combine(installation.Root, "InstallationSet", "Info", "InstallationSetInstance.xml"), output);
                // "Setup logfiles" picks up Install.log from the common torneTecInstaller folder,
                // while "Setup information file" lists Setup/setup.ilg.
                Assert.Contains($"[InstallSettings] Setup logfiles\n  {installLog} (6 bytes)\n", output);
            }
        }

        [Fact]
        public void SupportShowsNoneWithoutFiles()
        {
            using (Installation installation = new Installation("TargetLink", "TargetLink:5.3"))
            {
                // With no files created, the log and setup-log items print "none" rather than "No
                // files" as SystemDesk's items do.
                string output = installation.Run("support");
                Assert.Contains("[LogFiles] TargetLink and PropertyManager log files\n  none\n", output);
                Assert.Contains("[InstallSettings] Setup logfiles\n  none\n", output);
            }
        }
    }
}
