/*
 * Finds HelpInstaller.exe relative to the plugin assembly once, at construction, and keeps its
 * path. For each Call it builds a command line from the action, the quoted helpset path, a new log
 * file path and, for .cobz helpsets only, the metadata HelpsetMetaDataReader extracts. It then
 * starts the installer without waiting for it. Call and BuildArguments log their errors instead of
 * throwing them, while a failure in Initialize is only logged and leaves the executable path
 * unset.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using torneTec.Help.SessionManagerPlugin.HelpInstaller;
using torneTec.Help.SessionManagerPlugin.Logging;

namespace torneTec.Help.SessionManagerPlugin.HelpInstaller
{
    /// <summary>
    /// Calls HelpInstaller.
    /// </summary>
    public class HelpInstallerCaller
    {
        private const string ArgStart = "--";
        /// <summary>
        /// This wraps values so that paths containing spaces stay a single argument.
        /// </summary>
        private const string Quote = Arguments.ValueEncloseCharacter;

        private readonly ILogger logger;

        private readonly string logDirectory;

        /// <summary>
        /// Set only by Initialize. It stays null if the assembly location is empty, and it stays
        /// set even when no file exists at that path.
        /// </summary>
        private string helpInstallerExecutablePath;

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpInstallerCaller"/> class.
        /// </summary>
        /// <param name="logger">Logger.</param>
        /// <param name="logDirectory">Logging directory.</param>
        public HelpInstallerCaller(ILogger logger, string logDirectory)
        {
            this.logger = logger;
            this.logDirectory = logDirectory;
            this.Initialize();
        }

        /// <summary>
        /// Initializes the exe.
        /// </summary>
        private void Initialize()
        {
            this.logger.Log("initializing...", MessageType.Info);

            var pluginFile = Assembly.GetExecutingAssembly().Location;

            if (string.IsNullOrEmpty(pluginFile))
            {
                this.logger.Log("Unable to get path to executing assembly.", MessageType.Info);
                return;
            }
            
            // The first Parent is the folder holding the DLL, so this walks five folder levels up.
            // For example, X\a\b\c\d\Plugin.dll gives X. If the path is shallower, a Parent is
            // null and the NullReferenceException leaves the constructor.
            var sessionManagerPluginDbFolder = new DirectoryInfo(pluginFile).Parent.Parent.Parent.Parent.Parent.FullName; // torneTec 20xx-y folder
            
            if (string.IsNullOrEmpty(sessionManagerPluginDbFolder))
            {
                this.logger.Log("Unable to get path to torneTec directory.", MessageType.Info);
                return;
            }

            // The result is <that folder>\HelpDeskAccess\bin\HelpInstaller.exe. GetFullPath then
            // normalizes it.
            var path = Path.Combine(sessionManagerPluginDbFolder, @"HelpDeskAccess", @"bin", "HelpInstaller.exe");
            this.helpInstallerExecutablePath = Path.GetFullPath(path);

            this.logger.Log("HelpInstaller: " + this.helpInstallerExecutablePath, MessageType.Info);

            // A missing executable is only logged. Call will still try to start this path later.
            if (!File.Exists(this.helpInstallerExecutablePath))
            {
                this.logger.Log("Unable to find HelpInstaller at: " + this.helpInstallerExecutablePath, MessageType.Info);
                return;
            }

            this.logger.Log("done", MessageType.Info);
        }

        /// <summary>
        /// Encloses an argument value in quotes so that it is passed as a single argument.
        /// </summary>
        /// <param name="value">The argument value.</param>
        /// <returns>The enclosed argument value.</returns>
        private static string QuoteValue(string value)
        {
            // Embedded quotes are removed, and trailing backslashes are trimmed so that they
            // cannot escape the closing quote under Windows argument parsing. For example, C:\x\
            // becomes "C:\x". A null value throws here.
            return Quote + value.Replace(Quote, string.Empty).TrimEnd('\\') + Quote;
        }

        /// <summary>
        /// Builds the HelpInstaller arguments.
        /// </summary>
        /// <param name="action">The HelpInstaller action.</param>
        /// <param name="helpFilepath">Path to helpset.</param>
        /// <returns>The HelpInstaller arguments.</returns>
        private string BuildArguments(string action, string helpFilepath)
        {
            try
            {
                // Base arguments
                var arguments = $"--{Arguments.Quiet} --timeout {Quote}{Constants.TimeoutFromPluginToHelpInstaller}{Quote} --action {action} --helpsetpath {Quote}{helpFilepath}{Quote} --overwritehelpset ";

                // Plugin LogFile: dsh_p_hi_<guid>.log
                string fname = Constants.FilenamePrefixPluginLogFile + Guid.NewGuid() + Constants.FileExtensionLog;
                // Each call gets a new file name, so every installer run writes to its own log in
                // logDirectory.
                var logfile = Path.Combine(this.logDirectory, fname);
                arguments += $"--{Arguments.LogFile} {Quote}{logfile}{Quote} ";

                // GetExtension returns null only for a null path. A path without an extension
                // gives an empty string and skips the metadata block.
                var helpFilepathExtension = Path.GetExtension(helpFilepath);
                if (helpFilepathExtension == null)
                {
                    throw new ArgumentNullException(nameof(helpFilepathExtension));
                }

                // The comparison lowercases, so .COBZ also matches. Other registered types such as
                // .cobmz, .pdf and .chm get only the base arguments.
                if (helpFilepathExtension.ToLower() == Constants.FileExtensionHelpset)
                {
                    var reader = new HelpsetMetaDataReader(this.logger, helpFilepath);
                    reader.Read();

                    // Valid requires all three reads to succeed. If any one fails, none of the
                    // metadata arguments are added, even those that were read.
                    if (reader.Valid)
                    {
                        if (reader.HasRelease)
                        {
                            arguments += $"--{Arguments.Release} {QuoteValue(reader.Release)} ";
                        }

                        if (reader.HasExternalId)
                        {
                            arguments += $"--{Arguments.ExternalId} {QuoteValue(reader.ExternalId)} ";
                        }

                        if (reader.HasLanguage)
                        {
                            arguments += $"--{Arguments.Language} {QuoteValue(reader.Language)} ";
                        }
                    }
                    else
                    {
                        this.logger.Log("Invalid meta data processing.", MessageType.Warning);
                    }
                }

                return arguments;
            }
            catch (Exception ex)
            {
                this.logger.Log("Error building arguments: " + ex, MessageType.Error);
            }

            // Reached only after an exception has been logged, so callers receive null instead of
            // a partial command line.
            return null;
        }

        /// <summary>
        /// Calls HelpInstaller.
        /// </summary>
        /// <param name="action">The HelpInstaller action.</param>
        /// <param name="helpFilepath">Path to helpset.</param>
        public void Call(string action, string helpFilepath)
        {
            try
            {
                // Example:
                // & '$TargetDir\torneTec\HelpDeskAccess\bin\HelpInstaller.exe' --quiet --action install --helpsetpath '$target$_EncryptFolder\$Src$' --overwritehelpset --Timeout '30000' --release '$ARG_RELEASE' --externalid '$ARG_EXTERNALID' --language '$LANGUAGE_ARG' --cobrililogfile '$cobril_logdir\$P_Uninstall_Cobrili_Log' --logfile '$LogFilePath' | write-HostLog -LogFile "$HelperLog" -AddDate | Out-Null

                helpFilepath = Path.GetFullPath(helpFilepath);

                // The path has already been made absolute, so a relative input is resolved against
                // the current directory before this check.
                if (!File.Exists(helpFilepath))
                {
                    this.logger.Log("Unable to find file: " + helpFilepath, MessageType.Info);
                    return;
                }

                this.logger.Log("Processing: " + helpFilepath, MessageType.Info);

                var arguments = this.BuildArguments(action, helpFilepath);

                // This blocks the calling thread for 500 to 1499 ms, because the upper bound of
                // Random.Next is exclusive.
                Thread.Sleep(new Random().Next(500, 1500));

                this.logger.Log(this.helpInstallerExecutablePath + " " + arguments, MessageType.Info);

                // Disposing only releases the process handle. The installer keeps running, and its
                // exit code is never observed here.
                Process.Start(this.helpInstallerExecutablePath, arguments)?.Dispose();
            }
            catch (Exception ex)
            {
                this.logger.Log("Error calling '" + helpFilepath + "': " + ex, MessageType.Error);
            }
        }
    }
}
