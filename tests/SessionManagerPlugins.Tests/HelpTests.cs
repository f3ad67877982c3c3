/*
 * Tests a plug-in that registers one encryption event handler for several help file extensions
 * and, when a file is decrypted or removed, starts a help installer program with a command line
 * built from the file. Both the plug-in and the installer write log files to one shared folder
 * under CommonApplicationData. All tests share one class fixture installation, because only the
 * first such plug-in loaded in the process registers handlers. LogWith polls that folder because
 * the installer writes its logs from its own process. Helpset builds zip archives whose entry
 * names carry the metadata.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using torneTec.Help.SessionManagerPlugin.Logging;
using Xunit;

namespace torneTec.SessionManagerPlugins.Tests
{
    public class HelpTests : IClassFixture<HelpTests.Fixture>
    {
        /// <summary>
        /// The log folder lies outside the temporary installation, so the fixture deletes the log
        /// files the tests add itself.
        /// </summary>
        private static readonly string LogDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "torneTec", "38033EBA-3AB8-4483-B347-FFAF55D0B520");

        private readonly Installation help;

        public HelpTests(Fixture fixture)
        {
            help = fixture.Installation;
        }

        /// <summary>
        /// The first Help plug-in this process loads is the one that registers its handlers, so every test
        /// goes through this one installation, with the help installer five folders above the plug-in.
        /// The log files the tests make are removed at the end.
        /// </summary>
        public sealed class Fixture : IDisposable
        {
            /// <summary>
            /// This is a snapshot of the files that were there before, so Dispose deletes only new
            /// ones; it is an empty array when the folder does not exist yet.
            /// </summary>
            private readonly string[] before = Directory.Exists(LogDirectory) ? Directory.GetFiles(LogDirectory) : new string[0];

            public Fixture()
            {
                // The root is Top/torneTec 2024-A/Help/HelpDesk, and the plug-in sits in
                // InstallationSet/SessionManagerPlugins below it.
                Installation = Installation.At("Help", "torneTec 2024-A/Help/HelpDesk", "InstallationSet/SessionManagerPlugins", "HelpDesk:24.1");
                // Root plus ../../ is Top/torneTec 2024-A, which is five folders above the plug-in
                // folder. StandIn copies a program there under this name, along with the
                // interfaces assembly.
                Installation.StandIn("../../HelpDeskAccess/bin/HelpInstaller.exe");
            }

            public Installation Installation { get; }

            public void Dispose()
            {
                // The installation is disposed first, then only the log files missing from the
                // snapshot are deleted.
                Installation.Dispose();
                Directory.GetFiles(LogDirectory).Except(before).ToList().ForEach(File.Delete);
            }
        }

        /// <summary>
        /// The first plug-in log file, or help installer log file, of the help log directory that holds the
        /// text, waiting for the installer.
        /// </summary>
        private static string LogWith(string text, bool installer = false)
        {
            // The folder is checked every 200 ms for up to 15 s. On timeout the empty string comes
            // back, so the caller's Assert.Contains fails.
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < 15000)
            {
                // Files named DSH_P_HI_ are installer logs and the other DSH_P_*.log files are
                // plug-in logs; the method returns a file's content, not its path.
                string log = Directory.GetFiles(LogDirectory, "DSH_P_*.log").Where(file => Path.GetFileName(file).StartsWith("DSH_P_HI_") == installer).Select(File.ReadAllText).FirstOrDefault(content => content.Contains(text));
                if (log != null)
                {
                    return log;
                }
                Thread.Sleep(200);
            }
            return string.Empty;
        }

        /// <summary>
        /// File makes the folders and a placeholder file, which is deleted so that ZipFile.Open in
        /// Create mode starts a new archive with empty entries.
        /// </summary>
        private string Helpset(string path, params string[] entries)
        {
            string file = help.File(path);
            File.Delete(file);
            using (ZipArchive archive = ZipFile.Open(file, ZipArchiveMode.Create))
            {
                Array.ForEach(entries, entry => archive.CreateEntry(entry));
            }
            return file;
        }

        [Fact]
        public void InitPluginRegistersOneHandlerOncePerProcess()
        {
            // Loading the plug-in for "products" runs InitPlugin, which fills the host's handler
            // table keyed by extension.
            help.Run("products");
            var handlers = help.Host.SessionManager.Handlers;
            Assert.Equal(new[] { ".chm", ".cobmz", ".cobz", ".pdf" }, handlers.Keys.OrderBy(key => key));
            // All four extensions share a single handler object.
            Assert.Single(handlers.Values.Distinct());
            Assert.Contains("initializing...", LogWith(help.PluginPath));

            // A second plug-in loaded in the same process registers nothing and logs the path of
            // the plug-in that got there first.
            using (Installation second = Installation.At("Help", "torneTec 2023-B/Help/HelpDesk", "InstallationSet/SessionManagerPlugins", "HelpDesk:23.2"))
            {
                second.Run("products");
                Assert.Empty(second.Host.SessionManager.Handlers);
                Assert.Contains("Blocking this plugin. Another plugin already loaded: " + help.PluginPath, LogWith(second.PluginPath));
            }
        }

        [Fact]
        public void DecryptedHelpsetStartsTheInstallerWithItsMetadata()
        {
            // The entry names carry the metadata: "RLS2023-B.release" becomes --release
            // "RLS2023-B", "meta/ext42.externalid" becomes --externalid "ext42" and
            // "de-de.language" becomes --language "de-de".
            string helpset = Helpset("Data/Guide.cobz", "RLS2023-B.release", "meta/ext42.externalid", "de-de.language", "content.html");
            Assert.Contains("OnFileDecrypted: " + helpset, help.Run("decrypt", helpset));
            string installer = Path.GetFullPath(Path.Combine(help.Root, "../../HelpDeskAccess/bin/HelpInstaller.exe"));
            // The plug-in logs the full installer command line; the log file name after DSH_P_HI_
            // varies, so the rest of the line is checked separately.
            string log = LogWith($"{installer} --quiet --timeout \"10\" --action install --helpsetpath \"{helpset}\" --overwritehelpset --logfile \"{LogDirectory}/DSH_P_HI_");
            Assert.Contains(".log\" --release \"RLS2023-B\" --externalid \"ext42\" --language \"de-de\" ", log);
            // With installer set to true, only the installer's own logs are searched.
            Assert.Contains("--action install --helpsetpath", LogWith(helpset, true));
        }

        [Fact]
        public void RemovedFilesUseTheDefaultsAndOnlyHelpsetsCarryMetadata()
        {
            // This archive has no release or external ID entry and a language entry with an empty
            // name. The expected defaults are RLS2017-B, the file's base name Manual, and ja-jp.
            string helpset = Helpset("jpn/Manual.cobz", "content.html", ".language");
            help.Run("remove", helpset);
            Assert.Contains(".log\" --release \"RLS2017-B\" --externalid \"Manual\" --language \"ja-jp\" ", LogWith($"--action uninstall --helpsetpath \"{helpset}\""));
            Assert.Contains("--action uninstall", LogWith(helpset, true));

            // The PDF is not a helpset, so its uninstall command line carries no metadata
            // arguments.
            string pdf = help.File("Data/Guide.pdf");
            help.Run("remove", pdf);
            string log = LogWith($"--helpsetpath \"{pdf}\"");
            Assert.Contains("--action uninstall", log);
            Assert.DoesNotContain("--release", log);
        }

        [Fact]
        public void MissingFileIsOnlyLogged()
        {
            // The file is never created; the plug-in logs that it cannot find it and never logs
            // "Processing:" for it.
            string missing = Path.Combine(help.Root, "Data", "Missing.chm");
            help.Run("decrypt", missing);
            Assert.Contains("Unable to find file: " + missing, LogWith(missing));
            Assert.DoesNotContain(Directory.GetFiles(LogDirectory, "DSH_P_*.log").Select(File.ReadAllText), log => log.Contains("Processing: " + missing));
            // No handler is registered for .txt, and the host reports that.
            Assert.Contains("No handler registered for .txt", help.Run("decrypt", missing + ".txt"));
        }

        [Fact]
        public void LoggerForAFileNameWithoutFolderIsDisabled()
        {
            // The file name is made unique with a GUID and has no folder, so the logger writes no
            // file, not even in the current directory.
            string name = "DSH_P_" + Guid.NewGuid() + ".log";
            new FileLogger(name).Log("Processing", MessageType.Info);
            Assert.False(File.Exists(name));
        }

        [Fact]
        public void ProductAndSupportLogFiles()
        {
            // Unlike the other plug-ins, this one gives a reason text even when it can start.
            Assert.Contains("GetProduct: torneTec.Help.SessionManagerPlugin.HelpProduct\n  CanStart: True (Can start.)\n  IsRunning: False\n", help.Run("products"));
            string cobrili = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Acolada");
            string cobriliLog = Path.Combine(cobrili, "Cobrili", "HelpSetStorage", "torneTecHelp", "logs", "Cobrili-" + Guid.NewGuid() + ".log");
            // If the folder already exists, only the new log file is deleted later; otherwise the
            // whole folder is, so nothing this test makes is left behind.
            help.Owns(Directory.Exists(cobrili) ? cobriliLog : cobrili);
            help.File(cobriliLog);
            // The installer log goes in a Setup subfolder of the log folder with an .xml
            // extension. File owns the file, and the next line owns its folder.
            string installerLog = help.File(Path.Combine(LogDirectory, "Setup", "DSH_P_HI_" + Guid.NewGuid() + ".xml"));
            help.Owns(Path.GetDirectoryName(installerLog));

            string output = help.Run("support");
            Assert.Contains("Relevant for HelpDesk: True", output);
            Assert.Contains($"[Logfile] torneTec Help log files\n", output);
            Assert.Contains($"  {cobriliLog} (6 bytes)\n", output);
            Assert.Contains($"  File: {installerLog}\n", output);
        }
    }
}
