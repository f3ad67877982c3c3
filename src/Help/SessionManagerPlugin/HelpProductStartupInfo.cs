using torneTec.SessionManagerInterfaces;

namespace torneTec.Help.SessionManagerPlugin
{
    /// <summary>
    /// Provides information if a product can be started.
    /// </summary>
    public class HelpProductStartupInfo : IProductStartupInfo
    {
        /// <summary>
        /// Gets if the product can be started or not.
        /// </summary>
        public bool CanStart
        {
            get
            {
                // Startup is never refused, so StartupRejectionReason is never meant to be shown.
                return true;
            }
        }

        /// <summary>
        /// When <see cref="CanStart"/> returns <see langword="false"/>,
        /// this property stores the reason for it (optional).
        /// </summary>
        public string StartupRejectionReason
        {
            get
            {
                // Non-empty even though CanStart is always true, so a caller that prints it gets
                // readable text.
                return "Can start.";
            }
        }
    }
}
