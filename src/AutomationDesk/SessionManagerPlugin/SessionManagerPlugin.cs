/*
 * Plugs an AutomationDesk installation set into the session manager. It hands out the single
 * AutomationDesk product by name, and activates it by registering its executable as a COM server
 * or deactivates it by unregistering its ProgID. InitPlugin must run first: it stores the session
 * manager, whose services each COM and registry step fetches through GetService, and it sets
 * InstallationSetRoot, which the product's running checks read. Whether the product is active is
 * read from the registry by following the ProgID to its CLSID and comparing the LocalServer32 path
 * with the expected executable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using torneTec.SessionManager.Interfaces;
using torneTec.SessionManager.Interfaces.Exceptions;
using torneTec.SessionManager.Interfaces.Plugins;
using torneTec.SessionManager.Interfaces.Services;
using Microsoft.Win32;

namespace torneTec.AutomationDesk.SessionManagerPlugin
{
	public class SessionManagerPlugin : torneTec.SessionManager.Interfaces.Plugins.IInstallationSet, IActivate
	{
		private readonly torneTec.SessionManager.Interfaces.Plugins.IProduct automationDesk;

		internal bool bIs32BitProduct = true;

		/// <summary>
		/// A single lowercased full path, the executable under ProductPath, handed to the COM
		/// registration service.
		/// </summary>
		private IEnumerable<string> ExecutableCOMServer => new List<string>
		{
			Path.Combine(ProductPath, Constants.RelativeAutomationDeskExePath).ToLower()
		};

		internal DirectoryInfo InstallationSetRoot { get; private set; }

		internal ISessionManager SessionManager { get; private set; }

		private string ProductPath
		{
			get
			{
				// This is two levels above the folder holding this assembly, so an assembly in
				// R\A\B gives R.
				FileInfo fileInfo = new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
				return fileInfo.Directory.Parent.Parent.FullName;
			}
		}

		torneTec.SessionManager.Interfaces.Plugins.IProduct torneTec.SessionManager.Interfaces.Plugins.IInstallationSet.GetProduct(string uniqueProductName)
		{
			torneTec.SessionManager.Interfaces.Plugins.IProduct product = null;
			if (uniqueProductName == Constants.AutomationDeskProductName)
			{
				product = this.automationDesk;
			}

			return product;
		}

		public SessionManagerPlugin()
		{
			automationDesk = new Products.AutomationDesk(this);
		}

		public void InitPlugin(ISessionManager sessionManager)
		{
			SessionManager = sessionManager;
			try
			{
				foreach (torneTec.SessionManager.Interfaces.IInstallationSet installationSet in sessionManager.InstallationSets)
				{
					// This is plain equality on the path. If no set matches, bIs32BitProduct keeps
					// its default of true and the 32-bit registry view is used.
					if (ProductPath.Equals(installationSet.RootDirectory))
					{
						bIs32BitProduct = installationSet.PlatformType.Equals(torneTec.SessionManager.Interfaces.Enums.PlatformType.PFT_x86);
					}
				}
			}
			catch (Exception ex)
			{
				// SessionManager is already stored when this is thrown, but InstallationSetRoot
				// stays unset.
				throw new SessionManagerException(Resources.ErrorInstallationSetFolderInvalid, ex);
			}
			// This is the same directory as ProductPath. The product's IsRunning and CanStart
			// combine it with the relative executable path.
			InstallationSetRoot = new FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).Directory.Parent.Parent;
		}

		void IActivate.Activate()
		{
			RegisterCOMServers();
			RegisterFileAssociations();
		}

		private T GetService<T>() where T : class
		{
			T result = null;
			// Returns null when the session manager is no service provider or lacks the service,
			// and RegisterCOMServers and Deactivate then do nothing.
			if (SessionManager is IServiceProvider serviceProvider)
			{
				result = serviceProvider.GetService(typeof(T)) as T;
			}
			return result;
		}

		private void RegisterCOMServers()
		{
			if (GetService<IComRegistration>() is IComRegistration comRegistration)
			{
				foreach (string executableCOMServer in ExecutableCOMServer)
				{
					comRegistration.RegisterComServer(executableCOMServer);
				}
			}
		}

		private void RegisterFileAssociations()
		{
			GetService<IFileAssociations>();
		}

		bool IActivate.CanUserDeactivate => true;

		void IActivate.Deactivate()
		{
			if (GetService<IComRegistration>() is IComRegistration comRegistration)
			{
				// Each ProgID in DefaultAutomationServer is unregistered, and here that is only
				// AutomationDesk.TAM.
				foreach (string defaultAutomationServer in ((IActivate)this).DefaultAutomationServer)
				{
					comRegistration.UnregisterProgID(defaultAutomationServer);
				}
			}
		}

		IEnumerable<string> IActivate.DefaultAutomationServer => new List<string>
		{
			Constants.AutomationDeskProgID
		};

		IEnumerable<string> IActivate.FileAssociations => new List<string>();

		bool IActivate.IsActive => IsAutomationServerActive(Constants.AutomationDeskProgID, Path.Combine(ProductPath, Constants.RelativeAutomationDeskExePath));

		bool IActivate.StartMenuEntry => false;

		private bool IsAutomationServerActive(string progID, string myAutomationServerPath)
		{
			bool result = false;

			IEnvironmentAccess64 environmentAccess64 = GetService<IEnvironmentAccess64>();
			IEnvironmentAccess32 environmentAccess32 = GetService<IEnvironmentAccess32>();

			RegistryKey registryKey = null;
			// The ProgID is read from the registry view that matches the product's bitness. The
			// CLSID entry below is tried in the 64-bit view first, then in the 32-bit view.
			if (bIs32BitProduct)
			{
				registryKey = environmentAccess32.OpenRegistryKey(RegistryHive.ClassesRoot, progID);
			}
			else
			{
				registryKey = environmentAccess64.OpenRegistryKey(RegistryHive.ClassesRoot, progID);
			}

			if (registryKey != null)
			{
				RegistryKey clsidKey = registryKey.OpenSubKey("CLSID");
				if (clsidKey != null)
				{
					string clsid = clsidKey.GetValue(null) as string;
					string classKeyName = "CLSID\\" + clsid;

					RegistryKey classKey = environmentAccess64.OpenRegistryKey(RegistryHive.ClassesRoot, classKeyName);
					if (classKey == null)
					{
						classKey = environmentAccess32.OpenRegistryKey(RegistryHive.ClassesRoot, classKeyName);
					}

					if (classKey != null)
					{
						using (RegistryKey localServerKey = classKey.OpenSubKey("LocalServer32"))
						{
							// The default value may be quoted. Trimming quotes and lowercasing
							// both sides lets "R\Main\Bin\AutomationDesk.exe" match
							// r\main\bin\automationdesk.exe.
							if (localServerKey != null && (localServerKey.GetValue(null) as string)?.Trim('"').ToLower() == myAutomationServerPath.ToLower())
							{
								result = true;
							}
						}
						classKey.Close();
						classKey = null;
					}
					clsidKey.Close();
				}
				registryKey.Close();
				registryKey = null;
			}
			return result;
		}
	}
}
