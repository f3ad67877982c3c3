/*
 * Builds the text of a support entry that checks a RealTimeTesting installation in up to three
 * sections: registry entries described in the support XML (Windows only), dependency files listed
 * in the same XML, and the Python .pth file. DisplayRepresentation and XMLRepresentation rebuild
 * all sections on every read by appending them in that order. Each section reports OK, or
 * INCORRECT followed by tab-indented detail lines, or the NoInformation resource when anything
 * inside its try block throws. CollectNow only sets a flag.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using System.Xml;
using torneTec.SessionManager.Interfaces.Support;
using System.Runtime.InteropServices;
using torneTec.RealTimeTesting.Utils;

namespace torneTec.RealTimeTesting.SessionManagerPlugin.Support.Misc
{
    /// <summary>
    /// Represents support information for installation check
    /// </summary>
    internal class InstallationCheck : ISupportInformation, ICollectSupportInformation
    {
        /// <summary>
        /// When this file does not exist, the registry and dependency sections check nothing and
        /// report OK.
        /// </summary>
        private string supportInformationXmlPath = null;

        /// <summary>
        /// Serves as the base for "Version" dependency paths, RTT_INSTALLATION_PATH expected
        /// values, the Python path, and the active check.
        /// </summary>
        private string versionRootDirectory = null;
        private string globalRootDirectory = null;
        private string torneTecProgramFilesDirectory = null;

        private bool isCollected = false;

        /// <summary>
        /// The paths are stored without validation; a null root only fails later, when Path.Combine
        /// throws inside the dependency check and that section becomes NoInformation.
        /// </summary>
        internal InstallationCheck(string informationXmlPath, string versionRootDir, string globalRootDir, string torneTecProgramFilesDir)
        {
            supportInformationXmlPath = informationXmlPath;
            versionRootDirectory = versionRootDir;
            globalRootDirectory = globalRootDir;
            torneTecProgramFilesDirectory = torneTecProgramFilesDir;
        }

        ///<inheritdoc cref="ISupportInformation.Category" />
        public SessionManager.Interfaces.Support.SupportCategory Category
        {
            get
            {
                // The category is fixed; it does not depend on what the checks find.
                return SessionManager.Interfaces.Support.SupportCategory.sccMisc;
            }
        }

        ///<inheritdoc cref="ISupportInformation.DisplayName" />
        public string DisplayName
        {
            get { return Properties.Resources.InstallationCheckCaption; }
        }

        ///<inheritdoc cref="ISupportInformation.Documentation" />
        public string Documentation
        {
            get { return Properties.Resources.InstallationCheckDoc; }
        }

        ///<inheritdoc cref="ISupportInformation.DisplayRepresentation" />
        public string DisplayRepresentation
        {
            get
            {
                // Recomputed on every read, so repeated reads re-query the registry and file
                // system.
                return GenerateInstallationCheckInfo(SupportInfoType.sitDisplayRepresentation);
            }
        }

        /// <summary>
        /// The "{0}{1}" format only concatenates; each section ends with its own blank line, which
        /// separates the sections in the output.
        /// </summary>
        private string GenerateInstallationCheckInfo(SupportInfoType infoType)
        {
            string installationCheckInfo = string.Empty;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                installationCheckInfo = string.Format("{0}{1}", installationCheckInfo, GetRegistryCheckInfo(infoType));
            }
            installationCheckInfo = string.Format("{0}{1}", installationCheckInfo, GetDependencyCheckInfo(infoType));
            installationCheckInfo = string.Format("{0}{1}", installationCheckInfo, GetPTHFileCheckInfo(infoType));

            return installationCheckInfo;
        }

        /// <summary>
        /// Walks each child of RegistrySettings, opens the named key under the chosen hive and
        /// view, and checks the listed values. Errors accumulate in one string, but an exception
        /// anywhere discards them all in favour of NoInformation.
        /// </summary>
        private string GetRegistryCheckInfo(SupportInfoType infoType)
        {
            bool exceptionOccurred = false;
            bool correctRegistryEntries = true;
            string errors = string.Empty;
            RegistryKey baseKey = null;
            try
            {
                if (File.Exists(supportInformationXmlPath))
                {
                    XmlDocument xDoc = new XmlDocument();
                    // With no resolver, XmlDocument does not fetch external DTDs or entities while
                    // loading.
                    xDoc.XmlResolver = null;
                    xDoc.Load(supportInformationXmlPath);
                    // select the "InstallationSettings/RegistrySettings" node from input xml then check its child nodes which indicate all the registry nodes
                    XmlNodeList registryValues = xDoc.SelectSingleNode("/RttInstallationSettings/InstallationSettings/RegistrySettings").ChildNodes;
                    // A missing RegistrySettings path makes SelectSingleNode return null, and
                    // reading ChildNodes on it throws, so the section becomes NoInformation.
                    foreach (XmlNode xNode in registryValues)
                    {
                        if (xNode is XmlComment)
                        {
                            continue;
                        }
                        //Get the RegistryKey object depending on its value for platform attribute and BaseKey attribute of xNode
                        RegistryView registryView = RegistryView.Default;
                        // "x86" and "x64" select the 32-bit or 64-bit registry view; an absent or
                        // other value keeps RegistryView.Default.
                        if (xNode.Attributes["Platform"] != null)
                        {
                            if ((xNode.Attributes["Platform"].Value).Equals("x86"))
                            {
                                registryView = RegistryView.Registry32;
                            }
                            else if ((xNode.Attributes["Platform"].Value).Equals("x64"))
                            {
                                registryView = RegistryView.Registry64;
                            }
                        }
                        // BaseKey must be one of the five full hive names, matched
                        // case-sensitively.
                        if (xNode.Attributes["BaseKey"] != null)
                        {
                            if ((xNode.Attributes["BaseKey"].Value).Equals("HKEY_CLASSES_ROOT"))
                            {
                                baseKey = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, registryView);
                            }
                            else if ((xNode.Attributes["BaseKey"].Value).Equals("HKEY_CURRENT_USER"))
                            {
                                baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, registryView);
                            }
                            else if ((xNode.Attributes["BaseKey"].Value).Equals("HKEY_LOCAL_MACHINE"))
                            {
                                baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView);
                            }
                            else if ((xNode.Attributes["BaseKey"].Value).Equals("HKEY_USERS"))
                            {
                                baseKey = RegistryKey.OpenBaseKey(RegistryHive.Users, registryView);
                            }
                            else if ((xNode.Attributes["BaseKey"].Value).Equals("HKEY_CURRENT_CONFIG"))
                            {
                                baseKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentConfig, registryView);
                            }
                        }

                        // Only nodes with a Name and with CheckExist exactly "true" are checked;
                        // Name is the subkey path relative to the hive.
                        if ((xNode.Attributes["Name"] != null && xNode.Attributes["CheckExist"] != null) && (xNode.Attributes["CheckExist"].Value.ToString()) == "true")
                        {
                            string regPath = string.Format(@"{0}", xNode.Attributes["Name"].Value.ToString());
                            // A null result means the key is absent, which is reported as "not
                            // found" rather than throwing.
                            RegistryKey parentRegKey = baseKey.OpenSubKey(regPath);
                            if (parentRegKey != null)
                            {
                                foreach (XmlNode childNode in xNode.ChildNodes)
                                {
                                    if (childNode is XmlComment)
                                    {
                                        continue;
                                    }
                                    // A value is tested for presence whenever CheckExist is
                                    // "true"; its content is compared only when CheckValue is also
                                    // "true".
                                    if (childNode.Attributes["Name"] != null && childNode.Attributes["CheckExist"] != null && childNode.Attributes["CheckExist"].Value == "true")
                                    {
                                        object regValue = parentRegKey.GetValue(childNode.Attributes["Name"].Value.ToString());
                                        if (regValue != null)
                                        {
                                            string actualRegValue = regValue.ToString();
                                            string expectedRegValue = childNode.InnerXml.ToString();
                                            // The placeholder maps to the version root itself for
                                            // the value InstallationRoot and to its Main subfolder
                                            // for any other value, e.g. root C:\RTT gives C:\RTT
                                            // or C:\RTT\Main.
                                            if (expectedRegValue == "RTT_INSTALLATION_PATH")
                                            {
                                                if ("InstallationRoot" == childNode.Attributes["Name"].Value.ToString())
                                                {
                                                    expectedRegValue = this.versionRootDirectory;
                                                }
                                                else
                                                {
                                                    expectedRegValue = Path.Combine(this.versionRootDirectory, @"Main");
                                                }

                                            }
                                            // The comparison is an exact, case-sensitive string
                                            // match on the value's ToString, so a DWORD 1 must be
                                            // written as "1" in the XML.
                                            if ((childNode.Attributes["CheckValue"] != null && (childNode.Attributes["CheckValue"].Value == "true")) && (actualRegValue != expectedRegValue))
                                            {
                                                // Each mismatch appends a block such as "\tRegistry
                                                // value 'HKEY_LOCAL_MACHINE\path\name' is
                                                // incorrect:" followed by the actual and nominal
                                                // lines.
                                                errors = string.Format("{0}\tRegistry value '{1}\\{2}\\{3}' is incorrect:\n\t\tactual value: {4}\n\t\tnominal value: {5}\n\n", errors, xNode.Attributes["BaseKey"].Value.ToString(), regPath, childNode.Attributes["Name"].Value.ToString(), actualRegValue, expectedRegValue);
                                                correctRegistryEntries = false;
                                            }
                                        }
                                        else
                                        {
                                            errors = string.Format("{0}\tRegistry value '{1}\\{2}\\{3}' not found.\n\n", errors, xNode.Attributes["BaseKey"].Value.ToString(), regPath, childNode.Attributes["Name"].Value.ToString());
                                            correctRegistryEntries = false;
                                        }
                                    }

                                }
                                parentRegKey.Close();
                            }
                            else
                            {
                                errors = string.Format("{0}\tRegistry key '{1}\\{2}' not found.\n\n", errors, xNode.Attributes["BaseKey"].Value.ToString(), regPath);
                                correctRegistryEntries = false;
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                // Malformed XML, a missing node or attribute, or a registry access error all end
                // here, and the partial error text is replaced.
                exceptionOccurred = true;
            }
            if (exceptionOccurred)
            {
                errors = Properties.Resources.NoInformation;
            }
            else if (correctRegistryEntries)
            {
                errors = "Registry settings: OK\n\n";
            }
            else
            {
                errors = string.Format("Registry settings: INCORRECT\n\n{0}", errors);
            }
            return errors;
        }

        /// <summary>
        /// Paths resolve against Version, Global or torneTecProgramFiles roots; any other Path
        /// value uses the inner text as an absolute path.
        /// </summary>
        private string GetDependencyCheckInfo(SupportInfoType infoType)
        {
            bool exceptionOccurred = false;
            bool filesComplete = true;
            string errors = string.Empty;
            try
            {
                if (File.Exists(supportInformationXmlPath))
                {
                    XmlDocument xDoc = new XmlDocument();
                    xDoc.XmlResolver = null;
                    xDoc.Load(supportInformationXmlPath);
                    // Only element children named File take part, so comments and other elements
                    // are skipped.
                    foreach (XmlNode xNode in xDoc.SelectSingleNode("/RttInstallationSettings/Dependencies/Files").ChildNodes)
                    {
                        if (xNode.Name == "File")
                        {
                            if ((xNode.Attributes["Path"] != null && xNode.Attributes["Check"] != null) && (xNode.Attributes["Check"].Value == "true"))
                            {
                                string fileWithPath = string.Empty;
                                if (xNode.Attributes["Path"].Value.Equals("Version"))
                                {
                                    fileWithPath = Path.Combine(versionRootDirectory, xNode.InnerXml);
                                }
                                else if (xNode.Attributes["Path"].Value.Equals("Global"))
                                {
                                    fileWithPath = Path.Combine(globalRootDirectory, xNode.InnerXml);
                                }
                                else if (xNode.Attributes["Path"].Value.Equals("torneTecProgramFiles"))
                                {
                                    fileWithPath = Path.Combine(torneTecProgramFilesDirectory, xNode.InnerXml);
                                }
                                else
                                {
                                    // Used as given; a relative path is resolved by File.Exists
                                    // against the process's current directory.
                                    fileWithPath = xNode.InnerXml;
                                }
                                // Empty inner text is skipped only in this absolute case; under a
                                // root, Path.Combine returns the root directory itself, and
                                // File.Exists is false for a directory, so it is reported as not
                                // found.
                                if (!string.IsNullOrEmpty(fileWithPath))
                                {
                                    if (!File.Exists(fileWithPath))
                                    {
                                        errors = string.Format("{0}\tFile '{1}' not found.\n\n", errors, fileWithPath);
                                        filesComplete = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                exceptionOccurred = true;
            }
            if (exceptionOccurred)
            {
                errors = Properties.Resources.NoInformation;
            }
            else if (filesComplete)
            {
                errors = "Dependencies: OK\n\n";
            }
            else
            {
                errors = string.Format("Dependencies: INCORRECT\n\n{0}", errors);
            }
            return errors;
        }

        private string GetPTHFileCheckInfo(SupportInfoType infoType)
        {
            bool exceptionOccurred = false;
            bool PTHFileValuesCorrect = true;
            string errors = string.Empty;

            // This check runs outside the try block, so an exception from IsInstallationSetActive
            // propagates to the caller instead of becoming NoInformation.
            if (!RttmServerInformation.IsInstallationSetActive(this.versionRootDirectory))
            {
                return "PTH file settings: InstallationSet is deactivated.\n\n";
            }            

            try
            {
                string PTHFileWithPath = RttmServerInformation.RealTimeTestingPTHFilePath;
                FileInfo PTHInfo = new FileInfo(PTHFileWithPath);
                if (PTHInfo.Exists)
                {
                    string actualPTHValue;
                    using (StreamReader reader = PTHInfo.OpenText())
                    {
                        actualPTHValue = reader.ReadToEnd();
                    }

                    // Trimming drops the line break that WriteLine adds in
                    // SessionManagerPlugin.Activate, so a file written there can compare equal.
                    actualPTHValue = actualPTHValue.Trim();
                    // String.Equals is ordinal and case-sensitive, so paths that differ only in
                    // case are reported as incorrect.
                    if (!actualPTHValue.Equals(RTTPythonPath))
                    {
                        errors = string.Format("{0}\tPTH file value is incorrect:\n\t\tactual value: {1}\n\t\tnominal value: {2}\n\n", errors, actualPTHValue, RTTPythonPath);
                        PTHFileValuesCorrect = false;
                    }
                }
                else
                {
                    errors = string.Format("{0}\tPTH file '{1}' not found.\n\n", errors, PTHFileWithPath);
                    PTHFileValuesCorrect = false;
                }
                
            }
            catch (System.Exception)
            {
                exceptionOccurred = true;
            }
            if (exceptionOccurred)
            {
                errors = Properties.Resources.NoInformation;
            }
            else if (PTHFileValuesCorrect)
            {
                errors = "PTH file settings: OK\n\n";
            }
            else
            {
                errors = string.Format("PTH file settings: INCORRECT\n\n{0}", errors);
            }
            return errors;
        }

        ///<inheritdoc cref="ISupportInformation.Files" />
        public IEnumerable<string> Files
        {
            get
            {
                // No files are attached to this support entry.
                return new List<string>();
            }
        }

        ///<inheritdoc cref="ISupportInformation.XMLRepresentation" />
        public string XMLRepresentation
        {
            get
            {
                return GenerateInstallationCheckInfo(SupportInfoType.sitXMLRepresentation);
            }
        }

        /// <inheritdoc cref="ICollectSupportInformation.CollectNow" />
        public void CollectNow()
        {
            // No data is gathered here; the representations are computed whenever they are read.
            isCollected = true;
        }

        /// <inheritdoc cref="ICollectSupportInformation.IsCollected" />
        public bool IsCollected
        {
            get
            {
                return isCollected;
            }
        }

        /// <summary>
        /// Builds the same relative Main\Python or main/python path that
        /// SessionManagerPlugin.Activate writes, but under the version root passed to this class;
        /// on any other OS it is empty.
        /// </summary>
        private string RTTPythonPath
        {
            get
            {
                string result = string.Empty;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {
                    result = Path.Combine(this.versionRootDirectory, @"main/python");
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    result = Path.Combine(this.versionRootDirectory, @"Main\Python");
                }
                return result;
            }
        }
    }
}
