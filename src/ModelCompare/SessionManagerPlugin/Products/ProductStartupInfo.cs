using torneTec.SessionManager.Interfaces;

namespace torneTec.ModelCompare.SessionManagerPlugin.Products
{
    /// <summary>
    /// Implements the interface <see cref="IProductStartupInfo" />. Is required and called by the session manager via the session manager plugin library interface.
    /// </summary>
    internal class ProductStartupInfo : IProductStartupInfo
    {
        private readonly string startupRejectionReason;
        
        public ProductStartupInfo(string startupRejectionReason)
        {
            this.startupRejectionReason = startupRejectionReason;
        }

        /// <inheritdoc />
        public bool CanStart => startupRejectionReason.Length == 0;

        /// <inheritdoc />
        public string StartupRejectionReason => startupRejectionReason;

        /// <inheritdoc />
        public override string ToString()
        {
            // Returns the rejection reason, which is empty when starting is allowed.
            return startupRejectionReason;
        }
    }
}
