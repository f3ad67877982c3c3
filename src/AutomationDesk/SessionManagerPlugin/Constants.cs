namespace torneTec.AutomationDesk.SessionManagerPlugin
{
	/// <summary>
	/// Names and paths shared by the COM registration and the running-instance checks.
	/// </summary>
	internal static class Constants
	{
		/// <summary>
		/// Name of the product shown by SessionManager
		/// </summary>
		internal const string AutomationDeskProductName = "AutomationDesk";
		/// <summary>
		/// ProgID for COM registration
		/// </summary>
		internal const string AutomationDeskProgID = "AutomationDesk.TAM";
		/// <summary>
		/// Relative path to find the executable
		/// </summary>
		internal const string RelativeAutomationDeskExePath = @"Main\Bin\AutomationDesk.exe";
	}
}
