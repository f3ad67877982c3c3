/*
 * Supplies a product object whose answers are all fixed: it never reports running, returns null
 * for any information query, and hands out startup info that always allows starting with an empty
 * rejection reason.
 */
using System;
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Plugins;

namespace torneTec.RealTimeTesting.SessionManagerPlugin
{
    internal class Product : torneTec.SessionManager.Interfaces.Plugins.IProduct
    {
        public IProductStartupInfo CanStart
        {
            get
            {
                // Each read creates a new StartupInfo, so callers never share one instance.
                return new StartupInfo();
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
    }

    internal class StartupInfo : IProductStartupInfo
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
                return String.Empty;
            }
        }
    }
}
