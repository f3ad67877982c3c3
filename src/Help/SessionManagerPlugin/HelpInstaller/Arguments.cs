namespace torneTec.Help.SessionManagerPlugin.HelpInstaller
{
    /// <summary>
    /// Class to store the arguments to password application layer.
    /// </summary>
    public class Arguments
    {
        /// <summary>
        /// Min count of arguments of password application layer.
        /// </summary>
        public const int MinCountArguments = 1;

        /// <summary>
        /// Max count of arguments of password application layer.
        /// </summary>
        public const int MaxCountArguments = 6;

        /// <summary>
        /// Start chars of an argument.
        /// </summary>
        public const string StartCharacter = "--";

        /// <summary>
        /// Delimiter between an argument and an argument value.
        /// </summary>
        public const string ArgumentValueDelimiter = " ";

        /// <summary>
        /// Enclose char for an argument value.
        /// </summary>
        public const string ValueEncloseCharacter = "\"";

        /// <summary>
        /// action argument.
        /// </summary>
        public const string ActionType = "action";

        /// <summary>
        /// install sub action.
        /// </summary>
        public const string SubActionInstall = "install";

        /// <summary>
        /// uninstall sub action.
        /// </summary>
        public const string SubActionUninstall = "uninstall";

        /// <summary>
        /// repair sub action.
        /// </summary>
        public const string SubActionRepair = "repair";

        /// <summary>
        /// finaldelete sub action.
        /// </summary>
        public const string SubActionFinalDelete = "finaldelete";

        /// <summary>
        /// Action argument enumeration.
        /// </summary>
        public enum Action
        {
            /// <summary>
            /// Install action
            /// </summary>
            Install = 0,

            /// <summary>
            /// Repair action
            /// </summary>
            Repair = 1,

            /// <summary>
            /// Uninstall action
            /// </summary>
            Uninstall = 2,

            /// <summary>
            /// FinalDelete action
            /// </summary>
            FinalDelete = 3,
        };

        /// <summary>
        /// mode argument.
        /// </summary>
        public const string ModeType = "mode";

        /// <summary>
        /// unknown sub mode.
        /// </summary>
        public const string SubModeUnknown = "unknown";

        /// <summary>
        /// synchronized sub mode.
        /// </summary>
        public const string SubModeSync = "sync";

        /// <summary>
        /// asynchronized sub mode.
        /// </summary>
        public const string SubModeAsync = "async";

        /// <summary>
        /// Mode argument enumeration.
        /// </summary>
        public enum Mode
        {
            /// <summary>
            /// Unknown mode
            /// </summary>
            Unknown = 0,

            /// <summary>
            /// Sync mode
            /// </summary>
            Sync = 1,

            /// <summary>
            /// Async mode
            /// </summary>
            Async = 2,
        };

        /// <summary>
        /// enableautostart argument.
        /// </summary>
        public const string EnableAutostart = "enableautostart";

        /// <summary>
        /// disableautostart argument.
        /// </summary>
        public const string DisableAutostart = "disableautostart";

        /// <summary>
        /// autostart argument.
        /// </summary>
        public const string Autostart = "autostart";

        /// <summary>
        ///  helpsetpath argument.
        /// </summary>
        public const string HelpSetPath = "helpsetpath";

        /// <summary>
        /// overwritehelpset argument.
        /// </summary>
        public const string OverwriteHelpSet = "overwritehelpset";

        /// <summary>
        /// logfile argument.
        /// </summary>
        public const string LogFile = "logfile";

        /// <summary>
        /// quiet argument.
        /// </summary>
        public const string Quiet = "quiet";

        /// <summary>
        /// cobriliprogressdialogshown argument.
        /// </summary>
        public const string CobriliProgressDialogShown = "cobriliprogressdialogshown";

        /// <summary>
        /// cobrililogfile argument.
        /// </summary>
        public const string CobriliLogfile = "cobrililogfile";

        /// <summary>
        /// enabledefaultlogdir argument.
        /// </summary>
        public const string EnableDefaultLogDir = "enabledefaultlogdir";

        /// <summary>
        /// disabledefaultlogdir argument.
        /// </summary>
        public const string DisableDefaultLogDir = "disabledefaultlogdir";

        /// <summary>
        /// filetype argument.
        /// </summary>
        public const string FileType = "filetype";

        /// <summary>
        /// release argument.
        /// </summary>
        public const string Release = "release";

        /// <summary>
        /// language argument.
        /// </summary>
        public const string Language = "language";

        /// <summary>
        /// externalid argument.
        /// </summary>
        public const string ExternalId = "externalid";

        /// <summary>
        /// timeout argument
        /// </summary>
        public const string Timeout = "timeout";
    }
}
