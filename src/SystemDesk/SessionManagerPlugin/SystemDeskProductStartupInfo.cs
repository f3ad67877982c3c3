namespace torneTec.SystemDesk.SessionManagerPlugin
{
    using torneTec.SessionManagerInterfaces;

    /// <summary>
    /// Information about if the SystemDesk can be started.
    /// </summary>
    public class SystemDeskProductStartupInfo : IProductStartupInfo
    {
        /// <summary>
        /// Information why the <c>SystemDesk</c> can't start.
        /// </summary>
        private string startupRejectionReason = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemDeskProductStartupInfo"/> class.
        /// </summary>
        /// <param name="rejectionReason">The rejection reason.</param>
        internal SystemDeskProductStartupInfo(string rejectionReason)
        {
            this.startupRejectionReason = rejectionReason;
        }

        /// <summary>
        /// Gets a value indicating whether this instance can start.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can start; otherwise, <c>false</c>.
        /// </value>
        public bool CanStart
        {
            // Both null and an empty string mean the product may start.
            get { return string.IsNullOrEmpty(this.StartupRejectionReason); }
        }

        /// <summary>
        /// Gets the startup rejection reason.
        /// </summary>
        public string StartupRejectionReason
        {
            get { return this.startupRejectionReason; }
        }
    }
}
