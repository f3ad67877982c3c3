// Stand-in for the programs the plug-ins start (SystemDesk.exe, SystemDeskProtocolHandler.exe,
// HelpInstaller.exe): copied under each of those names. It prints its arguments; -register and -unregister
// write and remove "<its file name>.Application" in HKEY_CLASSES_ROOT with its own path as LocalServer32;
// --logfile FILE appends its command line to FILE.
using System;
using System.IO;
using System.Reflection;

namespace torneTec.SessionManagerHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string self = Assembly.GetEntryAssembly().Location;
            string progID = Path.GetFileNameWithoutExtension(self) + ".Application";
            Console.WriteLine(Path.GetFileName(self) + " " + string.Join(" ", args));
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "-register")
                {
                    new ComRegistration(new[] { progID }).RegisterComServer(self);
                }
                else if (args[i] == "-unregister")
                {
                    new ComRegistration(new[] { progID }).UnregisterProgID(progID);
                }
                else if (args[i] == "--logfile" && i + 1 < args.Length)
                {
                    File.AppendAllText(args[i + 1], Environment.CommandLine + Environment.NewLine);
                }
            }
            return 0;
        }
    }
}
