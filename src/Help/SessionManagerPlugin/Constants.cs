/*
 * Holds the shared string values of the plugin: defaults for helpset metadata, file extensions
 * matched against decrypted files and helpset archive entries, language codes, texts shown by the
 * support log providers, the AppDomain data key used to detect an already loaded plugin copy, and
 * the names and folders used for log files.
 */
namespace torneTec.Help.SessionManagerPlugin
{
    /// <summary>
    /// Collection of constants.
    /// </summary>
    internal class Constants
    {
        // default values
        internal const string DefaultHelpDeskAccessGlobalResourceGuid = "38033EBA-3AB8-4483-B347-FFAF55D0B520";
        /// <summary>
        /// HelpsetMetaDataReader uses this as the release when a helpset has no .release entry, or
        /// when that entry's name before the extension is empty.
        /// </summary>
        internal const string DefaultValueRelease = "RLS2017-B";

        // timestamp in seconds for synchronous execution of HelpInstaller
        internal const string TimeoutFromPluginToHelpInstaller = "10";

        // file extensions
        internal const string FileExtensionChm = ".chm";
        /// <summary>
        /// These keep the leading dot because they are compared with Path.GetExtension results. The
        /// helpset reader compares entry extensions case-sensitively, so they must stay lowercase.
        /// </summary>
        internal const string FileExtensionExternalId = ".externalid";
        internal const string FileExtensionHelpset = ".cobz";
        internal const string FileExtensionLanguage = ".language";
        internal const string FileExtensionMasterHelpset = ".cobmz";
        internal const string FileExtensionPdf = ".pdf";
        internal const string FileExtensionRelease = ".release";
        internal const string FileExtensionLog = ".log";

        // language
        internal const string LanguageMarkerHelpsetPathJapanese = "jpn";
        internal const string LanguageValueEnglish = "en-us";
        internal const string LanguageValueJapanese = "ja-jp";

        // support
        internal const string SupportProductName = "HelpDesk";
        internal const string DisplayNameInstallationLogFiles = "torneTec Help installation log files";
        internal const string DisplayNameLogFiles = "torneTec Help log files";
        internal const string DisplayRepresentationInstallationLogFiles = "Gets all torneTec Help installation log files.";
        internal const string DisplayRepresentationLogFiles = "Gets all torneTec Help log files.";
        internal const string Documentation = "Gets all torneTec Help log files.";
        internal const string ErrorMessageFileNotFound = "Unable to find file: ";

        // other
        internal const string PluginLoadedCookie = "torneTecHelp Plugin Loaded";

        // Logging
        public const string DefaultLogDirectoryEnvironmentVariable = "DS_HELP_LOG_DIR";
        /// <summary>
        /// HelpInstallerCaller builds each log file name it passes with --logfile from this prefix,
        /// a new GUID and .log.
        /// </summary>
        public const string FilenamePrefixPluginLogFile = "DSH_P_HI_";
        internal const string FilenamePrefixPlugin = "DSH_P_";
        /// <summary>
        /// Relative fragment joined with the common application data folder; keep the trailing
        /// backslash and no leading one, or Path.Combine would discard the root.
        /// </summary>
        internal const string CobriliLogFileDirectoryFragment = "Acolada\\Cobrili\\HelpSetStorage\\torneTecHelp\\logs\\";
        public const string DefaultdSpaceFolderName = "torneTec";
        public const string DefaultLogDirectoryFallback = "C:\\ProgramData\\torneTec\\38033EBA-3AB8-4483-B347-FFAF55D0B520";
     
    }
}
