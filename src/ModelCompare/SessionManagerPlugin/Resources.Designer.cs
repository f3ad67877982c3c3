namespace torneTec.ModelCompare.SessionManagerPlugin
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("torneTec.ModelCompare.SessionManagerPlugin.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Installationset folder is invalid. It is expected to be located two directory levels up..
        /// </summary>
        internal static string ErrorInstallationSetFolderInvalid => ResourceManager.GetString("ErrorInstallationSetFolderInvalid", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to Unable to find the MATLAB configuration folder: {0} is missing..
        /// </summary>
        internal static string ErrorMatlabLocalMissing => ResourceManager.GetString("ErrorMatlabLocalMissing", resourceCulture);

        /// <summary>
        ///   Looks up a localized string similar to ModelCompare.
        /// </summary>
        internal static string UniqueProductName => ResourceManager.GetString("UniqueProductName", resourceCulture);
    }
}
