// Stand-in for the session manager's COM registration service (IComRegistration). There is no COM here:
// registering writes what a COM server's registration leaves in HKEY_CLASSES_ROOT, for each ProgID:
// ProgID\CLSID = {guid} and CLSID\{guid}\LocalServer32 = the executable path as given.
using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using torneTec.SessionManager.Interfaces.Services;

namespace torneTec.SessionManagerHost
{
    public class ComRegistration : IComRegistration
    {
        private readonly string[] progIDs;

        public ComRegistration(string[] progIDs)
        {
            this.progIDs = progIDs;
        }

        public void RegisterComServer(string executablePath)
        {
            foreach (string progID in progIDs)
            {
                // The class id is derived from the ProgID, so registering again keeps it.
                string clsid = new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(progID))).ToString("B").ToUpperInvariant();
                using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(progID + "\\CLSID"))
                {
                    key.SetValue(null, clsid);
                }
                using (RegistryKey key = Registry.ClassesRoot.CreateSubKey("CLSID\\" + clsid + "\\LocalServer32"))
                {
                    key.SetValue(null, executablePath);
                }
            }
        }

        public void UnregisterProgID(string progID)
        {
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(progID + "\\CLSID"))
            {
                if (key?.GetValue(null) is string clsid && clsid.Length > 0)
                {
                    Registry.ClassesRoot.DeleteSubKeyTree("CLSID\\" + clsid, false);
                }
            }
            Registry.ClassesRoot.DeleteSubKeyTree(progID, false);
        }
    }
}
