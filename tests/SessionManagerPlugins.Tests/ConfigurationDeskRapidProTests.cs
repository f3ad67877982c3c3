/*
 * Tests a plug-in whose support items come from a SupportInformation.xml beside its assembly.
 * Install either copies the default XML from the test output folder or writes the given text in
 * its place. The tests check products, paths whose placeholders lead into GUID-named application
 * data folders, registry keys printed in the layout of a .reg file, odd category names, and the
 * error text when the XML is bad or missing. Errors come back as SessionManagerException messages
 * in the printed output, not as exceptions in the test.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace torneTec.SessionManagerPlugins.Tests
{
    public class ConfigurationDeskRapidProTests
    {
        /// <summary>
        /// With no argument the default XML is copied; otherwise the given text becomes the whole
        /// file.
        /// </summary>
        private static Installation Install(string supportInformation = null)
        {
            Installation installation = new Installation("ConfigurationDeskRapidPro", "ConfigurationDeskRP:24.1");
            // The XML sits in the plug-in folder, next to the plug-in assembly.
            string xml = Path.Combine(Path.GetDirectoryName(installation.PluginPath), "SupportInformation.xml");
            if (supportInformation == null)
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SupportInformation.xml"), xml);
            }
            else
            {
                File.WriteAllText(xml, supportInformation);
            }
            return installation;
        }

        [Fact]
        public void Product()
        {
            using (Installation installation = Install())
            {
                Assert.Contains("GetProduct: torneTec.ConfigurationDeskRapidPro.SessionManagerPlugin.Product.ConfigurationDeskRapidPro\n  CanStart: True ()\n  IsRunning: False\n", installation.Run("products"));
            }
        }

        [Fact]
        public void SupportResolvesThePlaceholdersOfTheEntries()
        {
            using (Installation installation = Install())
            {
                // Both folders are named after this installation's GUID. Owns returns the path and
                // deletes the folder tree on Dispose.
                string config = installation.Owns(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torneTec", installation.Guid));
                string local = installation.Owns(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "torneTec", installation.Guid));
                // For a rooted path, Path.Combine(Root, path) gives back the path itself, and File
                // also hands it to Owns.
                string log = installation.File(Path.Combine(config, "ConfigurationDeskRP", "Logs", "ConfigurationDeskRP.log"));
                string buildLog = installation.File(Path.Combine(config, "ConfigurationDeskRP", "Logs", "Build", "Build.txt"));
                string settings = installation.File(Path.Combine(local, "ConfigurationDeskRP", "Settings.xml"));
                string executable = installation.File("Bin/ConfigurationDeskRP.exe");
                string output = installation.Run("support");
                Assert.Contains("Relevant for ConfigurationDeskRP: True\nCollectableWhenInactive: False\n", output);
                // Two log files are expected, with Build/Build.txt listed before
                // ConfigurationDeskRP.log, each first with its size and then on a "File:" line.
                Assert.Contains($"[Logging] ConfigurationDesk RapidPro log files\n  {buildLog} (6 bytes)\n  {log} (6 bytes)\n  File: {buildLog}\n  File: {log}\n", output);
                Assert.Contains($"[UserSettings] ConfigurationDesk RapidPro user settings\n  {settings} (6 bytes)\n  File: {settings}\n", output);
                // The "[" after the single file line checks that this item ends there and the next
                // item starts.
                Assert.Contains($"[Dependencies] ConfigurationDesk RapidPro executables\n  File: {executable}, File version: 0.0.0.0,\n[", output);
                // The plug-in assembly is expected twice: once with its file version and once as a
                // plain file.
                Assert.Contains($"[Dependencies] ConfigurationDesk RapidPro session manager plug-ins\n  File: {installation.PluginPath}, File version: 0.0.0.0,\n  File: {installation.PluginPath}\n", output);
                Assert.Contains("[InstallationSettings] Installation set instance\n  " + Path.Combine(installation.Root, "InstallationSet", "Info", "InstallationSetInstance.xml"), output);
                // No machine key was created in this test, so the machine settings item prints its
                // empty text.
                Assert.Contains("[InstallationSettings] ConfigurationDesk RapidPro machine settings\n  No settings info available\n", output);
            }
        }

        [Fact]
        public void RegistryEntriesAreRenderedLikeARegFile()
        {
            using (Installation installation = Install())
            {
                // Key makes the key below HKEY_LOCAL_MACHINE and deletes it on Dispose; setting a
                // value with the empty name sets the key's default value.
                RegistryKey key = installation.Key(Registry.LocalMachine, @"SOFTWARE\torneTec\ConfigurationDeskRP");
                key.SetValue("", "default");
                key.SetValue("Path", @"C:\RapidPro");
                // The expected renderings of these values are checked one by one below.
                key.SetValue("Expand", "%A%", RegistryValueKind.ExpandString);
                key.SetValue("Multi", new[] { "a", "b" });
                key.SetValue("Short", new byte[] { 1, 2, 255 });
                key.SetValue("Long", Enumerable.Range(0, 30).Select(i => (byte)i).ToArray());
                key.SetValue("Count", 255);
                key.CreateSubKey("Options").SetValue("Mode", "fast");
                installation.Key(Registry.CurrentUser, @"Software\torneTec\ConfigurationDeskRP").SetValue("Recent", "x");
                string output = installation.Run("support");
                // Mono gives the key names in lower case.
                Assert.Contains("machine settings\n  [hkey_local_machine\\software\\tornetec\\configurationdeskrp]\n", output.ToLowerInvariant());
                // The default value is printed as "@".
                Assert.Contains("  @=\"default\"\n", output);
                // Backslashes inside quoted string values are doubled.
                Assert.Contains("  \"Path\"=\"C:\\\\RapidPro\"\n", output);
                // Expandable strings print as hex bytes: "%A%" in UTF-16 little-endian is 25,00
                // for "%", 41,00 for "A" and 25,00 again, with no terminator.
                Assert.Contains("  \"Expand\"=ExpandString:25,00,41,00,25,00\n", output);
                // The two strings "a" and "b" print as 61,00,62,00, with no separator bytes
                // between them.
                Assert.Contains("  \"Multi\"=MultiString:61,00,62,00\n", output);
                Assert.Contains("  \"Short\"=Binary:01,02,FF\n", output);
                // Thirty bytes, 00 to 1D, print as 23 bytes (00 to 16) on the first line, then a
                // backslash, a line break, four spaces, and the last 7 bytes (17 to 1D).
                Assert.Contains("  \"Long\"=Binary:00,01,02,03,04,05,06,07,08,09,0A,0B,0C,0D,0E,0F,10,11,12,13,14,15,16,\\\n    17,18,19,1A,1B,1C,1D\n", output);
                // 255 prints as DWord:FF, in hex without leading zeros.
                Assert.Contains("  \"Count\"=DWord:FF\n", output);
                // The subkey Options gets its own bracketed section with its own values.
                Assert.Contains("\\configurationdeskrp\\options]\n  \"mode\"=\"fast\"\n", output.ToLowerInvariant());
                Assert.Contains("[UserSettings] ConfigurationDesk RapidPro user registry settings\n  [HKEY_CURRENT_USER\\", output);
                Assert.Contains("  \"Recent\"=\"x\"\n", output);
            }
        }

        [Fact]
        public void UnknownCategoriesAndAPathWithoutPlaceholder()
        {
            // The template fills in {0} for both the service and the display name, {1} for the
            // category text and {2} for the path.
            string entry = "<SupportInformation Service=\"{0}\" ICollectSupportInformation=\"false\"><Displayname>{0}</Displayname><Category>{1}</Category>"
                + "<Parameter><Path>{2}</Path><Filemask>*.log</Filemask></Parameter><SupportFilesProperty>false</SupportFilesProperty></SupportInformation>";
            // "SupportCategory.Logfiles" is not a SupportCategory member name; the second entry
            // uses the name "Registry". The checks below expect them under Unknown and Other.
            string xml = "<SupportInformations>" + string.Format(entry, "IFileListService", "SupportCategory.Logfiles", "%TORNETEC_ROOT%\\Logs")
                + string.Format(entry, "IRegistryInfoService", "Registry", "HKCU\\Software\\torneTec\\Unknown") + "</SupportInformations>";
            using (Installation installation = Install(xml))
            {
                string output = installation.Run("support");
                // Its path uses a placeholder, but no files are there, so this item prints its
                // no-file text.
                Assert.Contains("[Unknown] IFileListService\n  No file info available\n", output);
                Assert.Contains("[Other] IRegistryInfoService\n  No settings info available\n", output);
            }
            // Once the placeholder is taken out of the path, support prints the formatting error,
            // with its message expected exactly, two spaces included.
            using (Installation installation = Install(xml.Replace("%TORNETEC_ROOT%\\Logs", "Logs")))
            {
                Assert.Contains("SessionManagerException: The formatting of the  file path failed.", installation.Run("support"));
            }
        }

        [Fact]
        public void MissingSupportInformationXmlThrows()
        {
            using (Installation installation = Install())
            {
                // The XML is deleted after Install has made it, so support prints the lookup
                // error.
                File.Delete(Path.Combine(Path.GetDirectoryName(installation.PluginPath), "SupportInformation.xml"));
                Assert.Contains("SessionManagerException: The search for the support information failed. Check if the SupportInformation.xml file exists and is accessible.", installation.Run("support"));
            }
        }
    }
}
