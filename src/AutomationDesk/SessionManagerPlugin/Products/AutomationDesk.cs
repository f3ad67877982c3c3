using System;
using System.Diagnostics;
using System.IO;
using torneTec.SessionManager.Interfaces.Plugins;
using torneTec.SessionManager.Interfaces;

namespace torneTec.AutomationDesk.SessionManagerPlugin.Products
{
	/// <summary>
	/// Product object handed to the session manager; reads the plug-in's SessionManager and
	/// InstallationSetRoot, so InitPlugin must have run first.
	/// </summary>
	internal class AutomationDesk : torneTec.SessionManager.Interfaces.Plugins.IProduct, IMatlabDependentProduct
	{
		private SessionManagerPlugin SessionManagerPlugin { get; set; }

		public AutomationDesk(SessionManagerPlugin plugin)
		{
			this.SessionManagerPlugin = plugin;
		}

		/// <summary>
		///  Gets an object that contains the startup information of this product.
		/// </summary>
		public IProductStartupInfo CanStart
		{
			get
			{

				string startupRejectionReason = string.Empty;

				// Stays 0 when the process check below finds no other matching process.
				int ProcessID = 0;

				foreach (torneTec.SessionManager.Interfaces.IInstallationSet installSet in this.SessionManagerPlugin.SessionManager.InstallationSets)
				{
					foreach (torneTec.SessionManager.Interfaces.IProduct product in installSet.Products)
					{

						if (product.UniqueName == Constants.AutomationDeskProductName)
						{
							if (product.IsRunning)
							{
								// Start is refused whenever a same-named product reports running,
								// even if no process id is found for it.
								startupRejectionReason = "AutomationDesk cannot start because another AutomationDesk instance is running.";

								try
								{
									Process[] processes = Process.GetProcesses();
									foreach (Process process in processes)
									{
										if (string.Compare(process.ProcessName, Constants.AutomationDeskProductName, true) == 0)
										{
											string moduleFileName = Path.Combine(this.SessionManagerPlugin.InstallationSetRoot.FullName, Constants.RelativeAutomationDeskExePath);
											// MainModule can throw for processes that cannot be
											// accessed; such a process is skipped.
											if (string.Compare(MainModuleFileName(process), moduleFileName, true) == 0)
											{
												if (Process.GetCurrentProcess().Id != process.Id)
												{
													ProcessID = process.Id;
													break;
												}
											}
										}
									}
								}
								catch (Exception)
								{
								}

								// Ends the scan of this installation set only; later sets are
								// still checked and may overwrite the reason.
								break;
							}
						}

					}
				}

				return new ProductStartupInfo(startupRejectionReason, ProcessID);

			}
		}

		/// <summary>
		/// Gets information of this product.
		/// </summary>
		/// <param name="query">
		/// The query that specifies the wanted information.
		/// </param>
		/// <returns>
		/// The product specific information for the given query.
		/// </returns>
		public object GetInformation(object query)
		{
			return null;
		}

		/// <summary>
		/// Gets a value indicating whether the product is running or not.
		/// </summary>
		public bool IsRunning
		{
			get
			{
				try
				{
					Process[] processes = Process.GetProcesses();
					// Counts only processes with this name whose executable lies in this
					// installation set and that are not the current process. A process whose
					// executable cannot be read is skipped; any other error is treated as not
					// running.
					foreach (Process process in processes)
					{
						if (string.Compare(process.ProcessName, Constants.AutomationDeskProductName, true) == 0)
						{
							string moduleFileName = Path.Combine(this.SessionManagerPlugin.InstallationSetRoot.FullName, Constants.RelativeAutomationDeskExePath);
							if (string.Compare(MainModuleFileName(process), moduleFileName, true) == 0)
							{
								if (Process.GetCurrentProcess().Id != process.Id)
								{
									return true;
								}
							}
						}
					}
				}
				catch (Exception)
				{
				}

				return false;
			}
		}

		/// <summary>
		/// Returns a file path to product specific configuration files.
		/// </summary>
		public string GetProductConfigurationFolder()
		{
			return string.Empty;
		}

		/// <summary>
		/// The executable of the process, or null when it cannot be read (MainModule throws for
		/// processes that cannot be accessed).
		/// </summary>
		private static string MainModuleFileName(Process process)
		{
			try
			{
				return process.MainModule.FileName;
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
