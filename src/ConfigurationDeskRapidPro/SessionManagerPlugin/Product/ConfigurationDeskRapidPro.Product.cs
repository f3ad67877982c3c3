/*
 * Provides a session manager product that always reports it is not running, always allows starting
 * with an empty rejection reason, and answers every information query with null.
 */
using torneTec.SessionManagerInterfaces;
using torneTec.SessionManagerInterfaces.Plugins;
using IProduct = torneTec.SessionManagerInterfaces.Plugins.IProduct;

namespace torneTec.ConfigurationDeskRapidPro.SessionManagerPlugin.Product
{
    internal sealed class ConfigurationDeskRapidPro : IProduct
    {
        #region public interface

        public IProductStartupInfo CanStart
        {
            get
            {
                // A new stateless startup info object is created on each read, so callers may
                // compare results by value but not by reference.
                return new ConfigurationDeskRapidProProductStartupInfo();
            }
        }
        public object GetInformation(object query)
        {
            return null;
        }
        public bool IsRunning
        {
            get
            {
                return false;
            }
        }

        #endregion
    }

    internal class ConfigurationDeskRapidProProductStartupInfo : IProductStartupInfo
    {
        public bool CanStart
        {
            get
            {
                return true;
            }
        }
        public string StartupRejectionReason
        {
            get
            {
                return "";
            }
        }
   }
}
