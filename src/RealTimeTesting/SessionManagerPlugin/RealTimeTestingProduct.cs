/*
 * Implements the product contract with its own pair of types, independent of Product: the product
 * never reports running and answers every information query with null, while its startup info
 * always allows starting and gives an empty rejection reason.
 */
using System;
using torneTec.SessionManager.Interfaces.Plugins;
using torneTec.SessionManager.Interfaces;
namespace torneTec.RealTimeTesting.SessionManagerPlugin
{    
    class RealTimeTestingProduct : torneTec.SessionManager.Interfaces.Plugins.IProduct
    {
        #region IProduct Members

        public IProductStartupInfo CanStart
        {
            get 
            {
                // A new RealTimeTestingStartupInfo is built on every read; it holds no state.
                return new RealTimeTestingStartupInfo();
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

    class RealTimeTestingStartupInfo : IProductStartupInfo
    {
        #region IProductStartupInfo Members
        public bool CanStart
        {
            get { return true; }
        }

        public string StartupRejectionReason
        {
            get { return String.Empty; }
        }

        #endregion
    }
}
