/*
 * Holds one support entry as read from XML and provides static helpers that turn its raw paths
 * into real ones. For file entries, a leading %NAME% placeholder is replaced by a folder derived
 * from the assembly location, from an installation GUID, or from the common or per-user
 * application-data folder. For registry entries, a hive prefix is split off. Both helpers modify
 * the entry's Paths array in place and wrap any failure in SessionManagerException.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using torneTec.SessionManagerInterfaces.Exceptions;

namespace torneTec.ConfigurationDeskRapidPro.SessionManagerPlugin
{
    internal class SupportInformation
    {
        public string Information { get; set; }

        public string Documentation { get; set; }

        public string DisplayName { get; set; }

        public string Category { get; set; }

        public string Service { get; set; }

        /// <summary>
        /// Semicolon-separated in the XML; after formatting, these hold the resolved paths.
        /// </summary>
        public string[] Paths { get; set; }

        public string[] Filemasks { get; set; }

        public bool Recursive { get; set; }

        /// <summary>
        /// When false, the wrappers return an empty file list instead of the service's files.
        /// </summary>
        public bool SupportFilesProperty { get; set; }

        /// <summary>
        /// Chooses between the wrapper types with and without explicit collection.
        /// </summary>
        public bool Collectable { get; set; }

        /// <summary>
        /// Replaces the leading %NAME% placeholder of each path in place and returns the same
        /// instance. The placeholder must start the path: for "%TORNETEC_CONFIG%\Logs", first is 0,
        /// last is 16, length is 15 and the name is "TORNETEC_CONFIG". A path with no '%' gives a
        /// negative length, so Substring throws and the error surfaces as a
        /// SessionManagerException. Because the paths are overwritten, a second call on the same
        /// object finds no placeholder and throws.
        /// </summary>
        public static SupportInformation FormatFileSupportInformation(SupportInformation si)
        {
            for (int i = 0; i < si.Paths.Length; i++)
            {
                try
                {
                    string replace = "";

                    var firstPossition = si.Paths[i].IndexOf('%');
                    var lastPossition = si.Paths[i].LastIndexOf('%');
                    var length = lastPossition - firstPossition - 1;
                    // Text before the first '%' is dropped because only the part after the last
                    // '%' is kept: C:\%TORNETEC_ROOT%\x becomes the root followed by \x.
                    var variable = si.Paths[i].Substring(firstPossition + 1, length);
                    // A name that matches no case leaves replace empty, so %OTHER%\Logs becomes
                    // just \Logs.
                    switch (variable)
                    {
                        case "TORNETEC_ROOT":
                            // Two levels above the assembly's folder: for X\A\B\plugin.dll the
                            // folder is B and the root is X.
                            var packageProjectRoot = new FileInfo(Assembly.GetExecutingAssembly().Location).Directory.Parent.Parent.FullName;
                            replace = packageProjectRoot;
                            break;

                        case "TORNETEC_CONFIG":
                            replace = GetConfigPath();
                            break;

                        case "TORNETEC_LOCAL_APPLICATION_DATA":
                            var envPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                            // Gives LocalApplicationData\torneTec\GUID. A missing GUID attribute
                            // makes Path.Combine throw on null, and the catch below reports that.
                            replace = Path.Combine(envPath, "torneTec");
                            replace = Path.Combine(replace, GetGuidFromInstallationSet());
                            break;
                    }

                    si.Paths[i] = replace + si.Paths[i].Substring(lastPossition + 1);

                }
                catch (Exception e)
                {
                    // Errors from the helpers are wrapped too, so a SessionManagerException from
                    // the GUID lookup arrives as the inner exception of this one.
                    throw new SessionManagerException(Resources.ErrorFormattingXml, e);
                }
            }
            return si;
        }

        /// <summary>
        /// Takes the first four characters of the first path as the hive and strips five
        /// characters, hive plus separator, from every path: HKLM\Software\A gives baseKey HKLM and
        /// Software\A. The hive is read from the first path only, so all paths are taken to share
        /// it. A path shorter than five characters throws and is wrapped. Paths change in place, so
        /// a second call would strip five more characters.
        /// </summary>
        public static SupportInformation FormatRegistrySupportInformation(SupportInformation si, out string baseKey)
        {
            try
            {
                baseKey = si.Paths[0].Substring(0, 4);
                for (int i = 0; i < si.Paths.Length; i++)
                {
                    si.Paths[i] = si.Paths[i].Substring(5);
                }
            }
            catch (Exception e)
            {
                throw new SessionManagerException(Resources.ErrorFormattingXml, e);
            }
            return si;
        }

        private static string GetConfigPath()
        {
            string configPath;
            try
            {
                var deployDir = new FileInfo(Assembly.GetExecutingAssembly().Location).Directory;
                var projectRoot = deployDir.Parent.Parent.FullName;
                // Relies on the same two-level layout as TORNETEC_ROOT. A missing file or a
                // missing GUID attribute is reported as a formatting error.
                var sessionXmlPath = projectRoot + "\\InstallationSet\\Info\\InstallationSetInstance.xml";
                var xDoc = XElement.Load(sessionXmlPath);
                var guid = xDoc.Attribute("GUID").Value;

                configPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                var configRoot = Path.Combine(configPath, "torneTec");
                // Gives CommonApplicationData\torneTec\GUID, the same shape as the per-user
                // variant but under the shared data folder.
                configPath = Path.Combine(configRoot, guid);
            }
            catch (Exception e)
            {
                throw new SessionManagerException(Resources.ErrorFormattingXml, e);
            }
            return configPath;
        }

        private static string GetGuidFromInstallationSet()
        {
            string guid;
            try
            {
                var deployDir = new FileInfo(Assembly.GetExecutingAssembly().Location).Directory;
                var projectRoot = deployDir.Parent.Parent.FullName;
                var sessionXmlPath = projectRoot + "\\InstallationSet\\Info\\InstallationSetInstance.xml";
                var xDoc = XElement.Load(sessionXmlPath);
                // An absent attribute yields null here instead of throwing; the failure appears
                // later, when the caller combines the path.
                guid = xDoc.Attribute("GUID")?.Value;
            }
            catch (Exception e)
            {
                throw new SessionManagerException("Could not evaluate the InstallationSet GUID.", e);
            }

            return guid;
        }
    }
}
