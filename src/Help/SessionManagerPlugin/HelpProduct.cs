using torneTec.SessionManagerInterfaces;

namespace torneTec.Help.SessionManagerPlugin
{
    /// <summary>
    /// Product info for torneTec Help.
    /// </summary>
    public class HelpProduct : torneTec.SessionManagerInterfaces.Plugins.IProduct
    {
        /// <summary>
        /// Internal so that only this assembly hands out instances, through
        /// SessionManagerPlugin.GetProduct.
        /// </summary>
        internal HelpProduct()
        {
        }

        /// <summary>
        /// Can the product start?
        /// </summary>
        public IProductStartupInfo CanStart
        {
            get
            {
                // A new instance on each read; the startup info holds no state, so sharing one is
                // not needed.
                return new HelpProductStartupInfo();
            }
        }

        /// <summary>
        /// Retrieves custom information from a product.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <returns>Custom product information.</returns>
        public object GetInformation(object query)
        {
            // No custom queries are answered; callers must handle null.
            return null;
        }

        /// <summary>
        /// Is the product running?
        /// </summary>
        public bool IsRunning
        {
            get
            {
                // The plugin runs no process of its own, so the product is never reported as
                // running.
                return false;
            }
        }
    }
}
