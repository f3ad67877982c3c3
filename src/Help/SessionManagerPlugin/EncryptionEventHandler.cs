using torneTec.Help.SessionManagerPlugin.HelpInstaller;
using torneTec.SessionManagerInterfaces;

namespace torneTec.Help.SessionManagerPlugin
{
    /// <summary>
    /// Handler for file encryption/decryption events.
    /// </summary>
    public class EncryptionEventHandler : IEncryptionEvents
    {
        /// <summary>
        /// The caller is shared by the decrypt and remove handlers, so both use one log directory
        /// and one resolved installer path.
        /// </summary>
        private readonly HelpInstallerCaller helpInstallerCaller;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptionEventHandler"/> class.
        /// </summary>
        /// <param name="helpInstallerCaller">The <see cref="HelpInstallerCaller"/>.</param>
        public EncryptionEventHandler(HelpInstallerCaller helpInstallerCaller)
        {
            this.helpInstallerCaller = helpInstallerCaller;
        }

        /// <summary>
        /// Called when a file has been decrypted.
        /// </summary>
        /// <param name="filepath">Path to the file.</param>
        /// <param name="sessionManagerLogger">The SessionManager logger.</param>
        public void OnFileDecrypted(string filepath, ILogging sessionManagerLogger)
        {
            // The action string must match a sub action the installer accepts; "install" equals
            // Arguments.SubActionInstall.
            helpInstallerCaller.Call("install", filepath);
        }

        /// <summary>
        /// Called when a file is about to be removed.
        /// </summary>
        /// <param name="filepath">Path to the file.</param>
        /// <param name="sessionManagerLogger">The SessionManager logger.</param>
        public void OnFileRemoving(string filepath, ILogging sessionManagerLogger)
        {
            // Runs before the file is gone, because the metadata reader must still open the
            // archive to build the arguments.
            helpInstallerCaller.Call("uninstall", filepath);
        }
    }
}
