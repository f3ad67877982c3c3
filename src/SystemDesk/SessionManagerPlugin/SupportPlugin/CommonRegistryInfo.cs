namespace torneTec.SystemDesk.SessionManagerPlugin.SupportPlugin
{
    using System;
    using System.Collections.Generic;
    using torneTec.SessionManagerInterfaces.Support;
    using torneTec.SessionManagerInterfaces.Support.Services;
    using torneTec.SystemDesk.SessionManagerPlugin.Properties;
    using Microsoft.Win32;

    /// <summary>
    /// A XML file representing the common registry information under HKLM\SOFTWARE\torneTec
    /// </summary>
    internal class CommonRegistryInfo : ISupportInformation, ICollectSupportInformation
    {
        /// <summary>
        /// The wrapping registry service.
        /// </summary>
        private readonly IRegistryInfoService registryService;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonRegistryInfo"/> class.
        /// </summary>
        /// <param name="supportServices">Access to the support services.</param>
        internal CommonRegistryInfo(IServiceProvider supportServices)
        {
            this.registryService = (IRegistryInfoService)supportServices.GetService(typeof(IRegistryInfoService));
            // The service object is set up here, so every instance configures the service it was
            // given to read under HKLM\SOFTWARE\torneTec.
            this.registryService.BaseKey = Registry.LocalMachine;
            this.registryService.RootKey = @"SOFTWARE\torneTec";
        }

        /// <summary>
        /// Gets the category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        public SupportCategory Category
        {
            get { return SupportCategory.Registry; }
        }

        /// <summary>
        /// Gets the name of the display.
        /// </summary>
        /// <value>
        /// The name of the display.
        /// </value>
        public string DisplayName
        {
            get { return Resources.CommonRegistryInfoCaption; }
        }

        /// <summary>
        /// Gets the documentation.
        /// </summary>
        /// <value>
        /// The documentation.
        /// </value>
        public string Documentation
        {
            get { return Resources.CommonRegistryInfoDoc; }
        }

        /// <summary>
        /// Gets a textual representation of this information.
        /// </summary>
        /// <value>
        /// A textual representation of this information.
        /// </value>
        public string DisplayRepresentation
        {
            get
            {
                string displayRepresentation = this.registryService.DisplayRepresentation;
                if (string.IsNullOrEmpty(displayRepresentation))
                {
                    displayRepresentation = Resources.NoInformations;
                }

                return displayRepresentation;
            }
        }

        /// <summary>
        /// Gets the files.
        /// </summary>
        /// <value>
        /// The files.
        /// </value>
        /// <remarks>No special files are collected, all information are contained within the XML information.</remarks>
        public IEnumerable<string> Files
        {
            // A new empty list on each call; the data is carried only in the XML representation.
            get { return new List<string>(); }
        }

        /// <summary>
        /// Gets a XML representation of this information.
        /// </summary>
        /// <value>
        /// A XML representation of this information.
        /// </value>
        public string XMLRepresentation
        {
            get
            {
                return this.registryService.XMLRepresentation;
            }
        }

        /// <summary>
        /// Collects the support information.
        /// </summary>
        public void CollectNow()
        {
        }

        /// <summary>
        /// Gets a value indicating whether this instance is collected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is collected; otherwise, <c>false</c>.
        /// </value>
        public bool IsCollected
        {
            // Always reports collected, matching the empty CollectNow above.
            get { return true; }
        }
    }
}
