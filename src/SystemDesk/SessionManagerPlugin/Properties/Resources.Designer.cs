namespace torneTec.SystemDesk.SessionManagerPlugin.Properties
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources
    {
        /// <summary>
        /// The cached resource manager.
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// The culture used for the resource lookups.
        /// </summary>
        private static CultureInfo resourceCulture;

        /// <summary>
        /// Initializes a new instance of the <see cref="Resources"/> class.
        /// </summary>
        internal Resources()
        {
        }

        /// <summary>
        /// Gets the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("torneTec.SystemDesk.SessionManagerPlugin.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }

                return resourceMan;
            }
        }

        /// <summary>
        /// Gets or sets the current thread's CurrentUICulture property for all resource lookups.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string CommonRegistryInfoCaption
        {
            get { return ResourceManager.GetString("CommonRegistryInfoCaption", resourceCulture); }
        }

        internal static string CommonRegistryInfoDoc
        {
            get { return ResourceManager.GetString("CommonRegistryInfoDoc", resourceCulture); }
        }

        internal static string NoFilesInfo
        {
            get { return ResourceManager.GetString("NoFilesInfo", resourceCulture); }
        }

        internal static string NoInformations
        {
            get { return ResourceManager.GetString("NoInformations", resourceCulture); }
        }

        internal static string SetupConfigFileCaption
        {
            get { return ResourceManager.GetString("SetupConfigFileCaption", resourceCulture); }
        }

        internal static string SetupConfigFileDoc
        {
            get { return ResourceManager.GetString("SetupConfigFileDoc", resourceCulture); }
        }

        internal static string SetupLogFilesCaption
        {
            get { return ResourceManager.GetString("SetupLogFilesCaption", resourceCulture); }
        }

        internal static string SetupLogFilesDoc
        {
            get { return ResourceManager.GetString("SetupLogFilesDoc", resourceCulture); }
        }

        internal static string SQLServerLogDoc
        {
            get { return ResourceManager.GetString("SQLServerLogDoc", resourceCulture); }
        }

        internal static string SQLServerLogfileCaption
        {
            get { return ResourceManager.GetString("SQLServerLogfileCaption", resourceCulture); }
        }

        internal static string SystemDeskAllAppDataFilesCaption
        {
            get { return ResourceManager.GetString("SystemDeskAllAppDataFilesCaption", resourceCulture); }
        }

        internal static string SystemDeskAllAppDataFilesDoc
        {
            get { return ResourceManager.GetString("SystemDeskAllAppDataFilesDoc", resourceCulture); }
        }

        internal static string SystemDeskDependencyInfoCaption
        {
            get { return ResourceManager.GetString("SystemDeskDependencyInfoCaption", resourceCulture); }
        }

        internal static string SystemDeskDependencyInfoDoc
        {
            get { return ResourceManager.GetString("SystemDeskDependencyInfoDoc", resourceCulture); }
        }

        internal static string SystemDeskLicenseFilesCaption
        {
            get { return ResourceManager.GetString("SystemDeskLicenseFilesCaption", resourceCulture); }
        }

        internal static string SystemDeskLicenseFilesDoc
        {
            get { return ResourceManager.GetString("SystemDeskLicenseFilesDoc", resourceCulture); }
        }

        internal static string SystemDeskLogfileCaption
        {
            get { return ResourceManager.GetString("SystemDeskLogfileCaption", resourceCulture); }
        }

        internal static string SystemDeskLogfileDoc
        {
            get { return ResourceManager.GetString("SystemDeskLogfileDoc", resourceCulture); }
        }

        internal static string SystemDeskTlbFilesCaption
        {
            get { return ResourceManager.GetString("SystemDeskTlbFilesCaption", resourceCulture); }
        }

        internal static string SystemDeskTlbFilesDoc
        {
            get { return ResourceManager.GetString("SystemDeskTlbFilesDoc", resourceCulture); }
        }
    }
}
