/*
 * Carries the result of a startup check. An empty rejection reason allows the start. The process
 * ID passed in is the only info item, stored under the key "ProcessID".
 */
using System.Collections.Generic;
using torneTec.SessionManager.Interfaces;

namespace torneTec.AutomationDesk.SessionManagerPlugin.Products
{
	internal class ProductStartupInfo : IProductStartupInfo, IProductStartupAdditonalInfo
	{
		public ProductStartupInfo(string startupRejectionReason, int ProcessID)
		{
			this.startupRejectionReason = startupRejectionReason;
			this.infoItems.Add("ProcessID", ProcessID);
		}

		private string startupRejectionReason;

		private Dictionary<object, object> infoItems = new Dictionary<object, object>();

		public bool CanStart
		{
			get
			{
				// The reason must not be null; any nonempty text blocks startup.
				return this.startupRejectionReason.Length == 0;
			}
		}

		public string StartupRejectionReason
		{
			get
			{
				return this.startupRejectionReason;
			}
		}

		public override string ToString()
		{
			return this.startupRejectionReason;
		}

		public object GetInfoItem(object key)
		{
			object value;
			// An unknown key returns null, because TryGetValue leaves value at its default.
			this.infoItems.TryGetValue(key, out value);
			return value;
		}

		public IEnumerable<object> AvailableKeys
		{
			get
			{
				return this.infoItems.Keys;
			}
		}
	}
}
