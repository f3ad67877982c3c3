using System;
using System.IO;
using System.Reflection;
using torneTec.Common.Help.HelpAbsLayerHelper.Logging;
using torneTec.Help.SessionManagerPlugin.HelpInstaller;
using torneTec.Help.SessionManagerPlugin.Logging;
using torneTec.SessionManagerInterfaces.Plugins;
using torneTec.SessionManagerInterfaces.Services;

namespace torneTec.Help.SessionManagerPlugin
{
    /// <summary>
    /// SessionManagerPlugin class implements IInstallationSet interface to initialize
    /// the plugin.
    /// </summary>
    public class SessionManagerPlugin : IInstallationSet
    {
        private readonly ILogger logger;
        private readonly LogDirectoryProvider logDirectoryProvider;

        /// <summary>
        /// Always true here, so logger is always set; if this became false the constructor would
        /// leave logger null and HelpInstallerCaller would fail on its first log call.
        /// </summary>
        private bool logEnabled = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionManagerPlugin"/> class.
        /// </summary>
        public SessionManagerPlugin()
        {
            // Created first because the log file path below depends on the directory it resolves.
            this.logDirectoryProvider = new LogDirectoryProvider();

            // Logfile
            var fname = Constants.FilenamePrefixPlugin + Guid.NewGuid() + Constants.FileExtensionLog;
            // A new GUID per instance keeps files apart when several plugin copies load in the
            // same host, e.g. DSH_P_<guid>.log.
            var logfilePath = Path.Combine(this.logDirectoryProvider.LogDirectory, fname);

            if (logEnabled)
            {
                this.logger = new FileLogger(logfilePath);
            }
        }

        /// <summary>
        /// Logs a <paramref name="logMessage"/> to file.
        /// </summary>
        /// <param name="logMessage">Message text to log.</param>
        /// <param name="messageType">Type of message.</param>
        private void Log(string logMessage, MessageType messageType)
        {
            if (!logEnabled)
            {
                return;
            }

            this.logger.Log(logMessage, messageType);
        }

        /// <summary>
        /// Important plugin method.
        /// </summary>
        /// <param name="sessionManager">
        /// The SessionManager environment which hosts the plugin.
        /// The plugin should keep a reference of this interface implementation.
        /// </param>
        /// <remarks>
        /// All SessionManager feature requests are done thru this interface.
        /// InitPlugin will be called after the plugin (=this assembly) was loaded.
        /// In this method the plugin must request all desired notifications.
        /// </remarks>
        public void InitPlugin(torneTec.SessionManagerInterfaces.ISessionManager sessionManager)
        {
            try
            {
                Log("initializing...", MessageType.Info);
                Log($"plugin: {Assembly.GetExecutingAssembly().Location}", MessageType.Info);

                // Get the service provider via ISessionManager interface
                // The returned services parameter contains e.g. the IMessageService
                if (!(sessionManager is IServiceProvider serviceProvider))
                {
                    // Any exception in this method is caught below and only logged, so a failed
                    // init leaves no handlers registered and the host keeps running.
                    throw new ArgumentNullException(nameof(serviceProvider));
                }

                // There are multiple situations when more than one torneTec.Help.SessionManagerPlugin is loaded:
                // - Multiple versions of GL, HC, HEL, HT could be installed on the same machine.
                // - Most of the torneTec tools got an uninstall option only - installation is done by SL.
                // --> We need to ensure that only one plugin is loaded.

                if (EnsureLoading())
                {
                    // Register for encryption/decryption event
                    var encryptionHandlerRegistrar = serviceProvider.GetService(typeof(IEncryptionHandlerRegistrar)) as IEncryptionHandlerRegistrar;
                    if (encryptionHandlerRegistrar == null)
                    {
                        throw new ArgumentNullException(nameof(serviceProvider));
                    }

                    // One handler serves all four extensions, so the installer path is resolved
                    // only once per load.
                    var encryptionEventHandler = new EncryptionEventHandler(new HelpInstallerCaller(this.logger, this.logDirectoryProvider.LogDirectory));
                    // The extensions registered must match those the installer caller treats
                    // specially; only .cobz triggers metadata reading.
                    encryptionHandlerRegistrar.RegisterHandlerForExtension(Constants.FileExtensionMasterHelpset, encryptionEventHandler);
                    encryptionHandlerRegistrar.RegisterHandlerForExtension(Constants.FileExtensionHelpset, encryptionEventHandler);
                    encryptionHandlerRegistrar.RegisterHandlerForExtension(Constants.FileExtensionPdf, encryptionEventHandler);
                    encryptionHandlerRegistrar.RegisterHandlerForExtension(Constants.FileExtensionChm, encryptionEventHandler);
                }

                Log("done", MessageType.Info);
            }
            catch (Exception ex)
            {
                // Errors are only logged; the host is never told that initialization failed.
                Log(ex.ToString(), MessageType.Error);
            }
        }

        /// <summary>
        /// The SessionManagerPlugin.HelpSetStorage can be loaded multiple times. Only one execution of
        /// SessionManagerPlugin.HelpSetStorage should be handled.
        /// </summary>
        /// <returns><c>true</c> if loading should be done, otherwise <c>false</c>.</returns>
        private bool EnsureLoading()
        {
            // The cookie lives in the AppDomain, so it is shared by every plugin copy loaded into
            // the same host process and lost when the process ends.
            var cookie = string.Empty;
            var blockLoading = false;
            if (AppDomain.CurrentDomain.GetData(Constants.PluginLoadedCookie) != null)
            {
                // Read twice so a non-null value of any type is turned into its string form.
                cookie = AppDomain.CurrentDomain.GetData(Constants.PluginLoadedCookie).ToString();
            }

            // Check if cookie was set
            if (string.IsNullOrEmpty(cookie))
            {
                // Set cookie
                AppDomain.CurrentDomain.SetData(Constants.PluginLoadedCookie, Assembly.GetExecutingAssembly().Location);
                // The first copy to reach here wins; its assembly location becomes the cookie.
                this.Log($"Set cookie: {Assembly.GetExecutingAssembly().Location}", MessageType.Info);
            }
            else
            {
                // Check, if it's me
                blockLoading = cookie != Assembly.GetExecutingAssembly().Location;

                // It's another plugin
                this.Log($"Blocking this plugin. Another plugin already loaded: {cookie}", MessageType.Info);
            }

            // Return true to allow loading/execution
            if (blockLoading)
            {
                // Another copy with a different location owns the handlers, so registering here
                // would start the installer twice per file.
                return false;
            }

            // Also reached when the cookie equals this assembly's own location, so a repeated
            // InitPlugin from the same copy registers its handlers again.
            return true;
        }

        /// <summary>
        /// Returns the IProduct interface of a tooltype, with which the SessionManager controls the product.
        /// </summary>
        /// <param name="uniqueProductName">
        /// The UniqueName of a Product, specified in the <see cref="T:torneTec.SessionManagerInterfaces.DocProductLinks"/>
        /// file.
        /// </param>
        /// <returns>
        /// The requested IProduct interface.
        /// </returns>
        public IProduct GetProduct(string uniqueProductName)
        {
            // The same product is returned whatever name is asked for.
            return new HelpProduct();
        }

        /// <summary>
        /// Method GetInformation will be called by SessionManager for every
        /// IPluginPage in the IPluginPages enumeration.
        /// </summary>
        /// <param name="query">
        /// The query parameter contains the object which was part of the IPluginPage
        /// interface when the plugin registered.
        /// </param>
        /// <remarks>
        /// If the plugin has created some initial configuration with
        /// SessionManager, it can request this information with the query
        /// parameter object with the IPluginPage.Info property.
        /// Each question can be answered, depending on operation system. However
        /// it is important, that InitPlugin was called in adance.
        /// </remarks>
        public object GetInformation(object query)
        {
            return null; // Plugin does not offer such information provider
        }

        /// <summary>
        /// This returns special IPluginPages objects for the environment.
        /// </summary>
        /// <value>IPluginPages enumeration</value>
        public System.Collections.Generic.IEnumerable<ICustomConfigurator> CustomConfigurations
        {
            get
            {
                // Null, not an empty list; callers must check before enumerating.
                return null;  // Plugin does not offer configuration pages
            }
        }
    }
}
