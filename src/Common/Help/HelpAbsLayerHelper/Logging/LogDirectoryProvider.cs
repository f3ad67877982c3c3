using System;
using System.IO;

namespace torneTec.Common.Help.HelpAbsLayerHelper.Logging
{
    /// <summary>
    /// Class that provides the path to the log directory, based on local machine settings
    /// e. g. LogDirectory gets set to <see cref="Environment.SpecialFolder.CommonApplicationData"/> by default
    /// This behavior of locating the log directory by the provider can be changed by setting the environment variable:
    /// Variable name: DS_HELP_LOG_DIR
    /// Variable type: System
    /// Variable value: path to the log directory
    /// The log directory path can be accessed after instantiation by accessing the <c>LogDirectory</c> property.
    /// </summary>
    public class LogDirectoryProvider
    {
        public string LogDirectory { get; private set; }

        public LogDirectoryProvider()
        {
            Initialize();
        }

        private void Initialize()
        {
            try
            {
                // Only the machine-level variable is read; a process or user setting of
                // DS_HELP_LOG_DIR is ignored. The value is used as given and the folder is not
                // created here.
                string logDirectory = Environment.GetEnvironmentVariable(@"DS_HELP_LOG_DIR", EnvironmentVariableTarget.Machine);
                if (!string.IsNullOrEmpty(logDirectory))
                {
                    LogDirectory = logDirectory;
                    return;
                }
                // Fallback is a fixed subfolder under the shared application-data folder, created
                // if absent so loggers can write into it.
                logDirectory = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    @"torneTec", @"38033EBA-3AB8-4483-B347-FFAF55D0B520");
                if (!Directory.Exists(logDirectory))
                {
                    Directory.CreateDirectory(logDirectory);
                }
                LogDirectory = logDirectory;
            }
            catch (Exception)
            {
                // Any failure above, such as a denied folder creation, still leaves a usable path,
                // so LogDirectory is never null after construction; this folder may not exist.
                LogDirectory = Path.GetFullPath(@"C:\ProgramData\torneTec\38033EBA-3AB8-4483-B347-FFAF55D0B520");
            }
        }
    }
}
