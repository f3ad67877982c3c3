/*
 * Checks earlier installed versions against their own installation-settings files and reports the
 * result as plain text. The main settings file lists previous-version files. For each enabled
 * entry, GenerateInstallationCheckInfo takes a version number from the file name and looks up that
 * version's installation instance in the 32-bit HKEY_LOCAL_MACHINE view. When the instance exists,
 * it appends the blocks returned by GetRegistryCheckInfo and GetDependencyCheckInfo, and both of
 * these read that same previous-version file. The constructor paths are the only shared state, and
 * CollectNow only sets a flag, so the files and the registry are read again on every
 * DisplayRepresentation or XMLRepresentation request.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using torneTec.SessionManager.Interfaces.Support;


namespace torneTec.RealTimeTesting.SessionManagerPlugin.Support.Misc
{
	/// <summary>
	/// Implements the ISupportInformation interface to respresent a collector/collection processor that checks
	/// the installations of previous RTT versions.
	/// </summary>
	/// <remarks>
	/// Collector/collection processor details:
	///		Category	: General
	/// </remarks>
	internal class PreviousVersionCheck : ISupportInformation, ICollectSupportInformation
	{
		/// <summary>
		/// holds the path to the main RTT.xml file.
		/// </summary>
		private string supportInformationXmlPath;

		/// <summary>
		/// holds the path to the version folder.
		/// </summary>
		private string versionRootDirectory;

		/// <summary>
		/// holds the path to the global folder.
		/// </summary>
		private string globalRootDirectory;

		/// <summary>
		/// holds the path to the torneTec Program Files installation folder.
		/// </summary>
		private string torneTecProgramFilesDirectory;

		/// <summary>
		/// determines if CollectNow was called already
		/// </summary>
		private bool isCollected = false;

        #region constructor
        /// <summary>
        /// initializes an instance of <see cref="PreviousVersionCheck"/> using the given paths.
        /// </summary>
        /// <param name="informationXmlPath">The installation settings information XML file path as a string.</param>
        /// <param name="versionRootDir">The version root directory as a string.</param>
        /// <param name="globalRootDir">The global installation directory as a string.</param>
        /// <param name="torneTecProgramFilesDir">The torneTec program files root directory as a string.</param>
        internal PreviousVersionCheck(string informationXmlPath, string versionRootDir, string globalRootDir, string torneTecProgramFilesDir)
        {
            // The paths are stored as given and nothing is checked here, so a missing file or
            // folder only shows up in the report text once the check runs.
            this.supportInformationXmlPath = informationXmlPath;
            this.versionRootDirectory = versionRootDir;
            this.globalRootDirectory = globalRootDir;
            // This root is the base for the per-version and Global installation folders built in
            // GenerateInstallationCheckInfo, and for dependency entries whose Path is
            // torneTecProgramFiles.
            this.torneTecProgramFilesDirectory = torneTecProgramFilesDir;
        }
        #endregion
        #region ISupportInformation Members

        /// <summary>
        /// gets <see cref="SupportCategory.General"/> as the category for this collector/collection processor.
        /// </summary>
        public SupportCategory Category
		{
			get
			{
				return SupportCategory.General;
			}
		}

		/// <summary>
		/// gets a localized string representing a display name for this collector/collection processor.
		/// </summary>
		public string DisplayName
		{
			get
			{
				return torneTec.RealTimeTesting.SessionManagerPlugin.Properties.Resources.PreviousVersionCheckCaption;
			}
		}

		/// <summary>
		/// gets a localized string containing information about this collector/collection processor.
		/// </summary>
		public string Documentation
		{
			get
			{
				return torneTec.RealTimeTesting.SessionManagerPlugin.Properties.Resources.PreviousVersionCheckDoc;
			}
		}

		/// <summary>
		/// produces and gets a localized string representing support information in a human readable format.
		/// </summary>
		public string DisplayRepresentation
		{
			get
			{
				return GenerateInstallationCheckInfo(SupportInfoType.sitDisplayRepresentation);
			}
		}

        /// <summary>
        /// Returns a string containing the installation check information
        /// </summary>
        /// <returns>Installation check information as string</returns>
        private string GenerateInstallationCheckInfo(SupportInfoType infoType)
        {
            // Any exception inside the try sets exception, and the whole report is then replaced
            // by NoInformation. validVersionFile turns false only for a listed file that is
            // missing or an empty version key, never for registry or dependency findings.
            bool exception = false;
            bool validVersionFile = true;
            string versionInfo = string.Empty;
            try
            {
                // read the installation settings from the information xml file
                if (File.Exists(this.supportInformationXmlPath))
                {
                    XmlDocument infoDoc = new XmlDocument();
                    // XmlDocument.Load throws on malformed XML, and the catch below turns that
                    // into NoInformation for the whole report.
                    infoDoc.Load(supportInformationXmlPath);


                    // If the PreviousVersionCheck element is absent, SelectSingleNode returns
                    // null, reading ChildNodes throws, and the result becomes NoInformation. If
                    // the main settings file does not exist at all, the report is just the OK
                    // header.
                    foreach (XmlNode versionNode in infoDoc.SelectSingleNode("/RttInstallationSettings/PreviousVersionCheck").ChildNodes)
                    {
                        // Only PreviousVersionFile elements with a Path attribute and Check set to
                        // exactly "true" are examined. Comment or text children fail the name test
                        // before their Attributes are read, and entries with another Check value
                        // are skipped without a message.
                        if (versionNode.Name == "PreviousVersionFile" && versionNode.Attributes["Path"] != null && versionNode.Attributes["Check"] != null && versionNode.Attributes["Check"].Value == "true")
                        {
                            string previousVersionCheckFilePath = string.Empty;
                            // Version and Global combine the inner text with the matching root
                            // directory; any other Path value takes the inner text as the complete
                            // path.
                            if (versionNode.Attributes["Path"].Value.Equals("Version"))
                            {
                                previousVersionCheckFilePath = Path.Combine(this.versionRootDirectory, versionNode.InnerXml);
                            }
                            else if (versionNode.Attributes["Path"].Value.Equals("Global"))
                            {
                                previousVersionCheckFilePath = Path.Combine(this.globalRootDirectory, versionNode.InnerXml);
                            }
                            else
                            {
                                previousVersionCheckFilePath = versionNode.InnerXml;
                            }

                            // The path can only be empty here when Path is neither Version nor
                            // Global and the element has no inner text, and such an entry is
                            // skipped without a message.
                            if (previousVersionCheckFilePath != null && previousVersionCheckFilePath != string.Empty)
                            {
                                if (File.Exists(previousVersionCheckFilePath))
                                {
                                    // Each found file gets its own heading line, and the
                                    // tab-indented blocks that follow belong to it.
                                    versionInfo = string.Format("{0}Previous version check file: {1}\n\n", versionInfo, previousVersionCheckFilePath);

                                    string VersionKeyString = Path.GetFileNameWithoutExtension(previousVersionCheckFilePath);
                                    // The version key is the text after the last underscore. For
                                    // example, "Check_3.1.xml" becomes "Check_3.1" and then "3.1".
                                    // With no underscore, LastIndexOf gives -1, the removal length
                                    // is 0 and the whole name is kept. A name ending in an
                                    // underscore leaves an empty key.
                                    VersionKeyString = VersionKeyString.Remove(0, VersionKeyString.LastIndexOf("_") + 1);

                                    string versionInstallationFolder = string.Empty;
                                    string globalInstallationFolder = string.Empty;
                                    string installationInstanceRegistryKey = string.Empty;
                                    if (VersionKeyString != null && VersionKeyString != string.Empty)
                                    {
                                        // Plain concatenation is used, so with a root R and key
                                        // 3.1 this gives R\RealTimeTesting\3.1\ with a trailing
                                        // separator, which carries into the expected values in
                                        // GetRegistryCheckInfo. A root that already ends in a
                                        // backslash gives a doubled separator.
                                        versionInstallationFolder = this.torneTecProgramFilesDirectory + string.Format("\\RealTimeTesting\\{0}\\", VersionKeyString);
                                        globalInstallationFolder = this.torneTecProgramFilesDirectory + "\\RealTimeTesting\\Global\\";

                                        if (File.Exists(previousVersionCheckFilePath))
                                        {
                                            // The file is loaded a second time here, this time
                                            // only to find the installation instance identifier in
                                            // its registry section.
                                            XmlDocument versionInfoDoc = new XmlDocument();
                                            versionInfoDoc.Load(previousVersionCheckFilePath);
                                            // The search looks for the registry group named after
                                            // this version's own Installations key. Every child of
                                            // RegistrySettings up to the matching one must have a
                                            // Name attribute; otherwise Value is read on null, the
                                            // exception is caught and the whole report becomes
                                            // NoInformation.
                                            foreach (XmlNode versionInfoChildNode in versionInfoDoc.SelectSingleNode("/RttInstallationSettings/InstallationSettings/RegistrySettings").ChildNodes)
                                            {
                                                if (versionInfoChildNode.Attributes["Name"].Value == string.Format("SOFTWARE\\torneTec\\RealTimeTesting\\Installations\\{0}", VersionKeyString))
                                                {
                                                    foreach (XmlNode versionInstallationGroupNode in versionInfoChildNode.ChildNodes)
                                                    {
                                                        // Inside the matching group, the entry named GUID
                                                        // holds the instance identifier, and its inner text
                                                        // becomes the last segment of the
                                                        // InstallationInstances key path.
                                                        if (versionInstallationGroupNode.Attributes["Name"].Value == "GUID")
                                                        {
                                                            // found the installation instance of this version
                                                            installationInstanceRegistryKey = string.Format("SOFTWARE\\torneTec\\InstallationInformation\\InstallationInstances\\{0}", versionInstallationGroupNode.InnerXml.ToString());
                                                            break;
                                                        }
                                                    }
                                                    // Only the first matching group is used. If none
                                                    // matches, or it has no GUID entry,
                                                    // installationInstanceRegistryKey stays empty and
                                                    // the version is reported as not installed.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // The break after this line leaves the loop over
                                        // PreviousVersionFile entries, so entries listed after
                                        // this one are not checked at all, and the top verdict
                                        // becomes INCORRECT.
                                        versionInfo = string.Format("{0}\tVersion path '{1}' not found.\n\n", versionInfo, VersionKeyString);
                                        validVersionFile = false;
                                        // no version could be determined from the file name, don't check other information.
                                        break;
                                    }

                                    // The instance key is looked up in the 32-bit view of
                                    // HKEY_LOCAL_MACHINE whatever the bitness of the running
                                    // process.
                                    RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                                    // A missing instance key is reported as no installation but
                                    // leaves validVersionFile unchanged, so the top line can still
                                    // read OK.
                                    if (installationInstanceRegistryKey != null && installationInstanceRegistryKey != string.Empty && baseKey.OpenSubKey(installationInstanceRegistryKey) != null)
                                    {

                                        // Version needs two to four numeric, dot-separated parts.
                                        // A key such as "3" or "3.x" throws, and the catch
                                        // replaces the whole report with NoInformation.
                                        Version versionToCompare = new Version(VersionKeyString);
                                        // Both sub-checks take the previous-version file as
                                        // xmlPath, not the main settings file. Each returns its
                                        // own OK or INCORRECT block, appended under this version's
                                        // heading.
                                        versionInfo = string.Format("{0}{1}", versionInfo, GetRegistryCheckInfo(previousVersionCheckFilePath, versionToCompare, versionInstallationFolder, globalInstallationFolder, infoType));
                                        versionInfo = string.Format("{0}{1}", versionInfo, GetDependencyCheckInfo(previousVersionCheckFilePath, versionToCompare, versionInstallationFolder, globalInstallationFolder, this.torneTecProgramFilesDirectory, infoType));
                                    }
                                    else
                                    {
                                        versionInfo = string.Format("{0}\tNo Real-Time Testing {1} installation found.\n\n", versionInfo, VersionKeyString);

                                    }
                                }
                                else
                                {

                                    // A listed file that does not exist marks the report
                                    // INCORRECT. Unlike an empty version key, the loop then
                                    // continues with the next entry.
                                    versionInfo = string.Format("{0}\tFile '{1}' not found.\n\n", versionInfo, previousVersionCheckFilePath);
                                    validVersionFile = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                exception = true;
            }
            // An exception discards everything gathered so far. Otherwise the verdict line is
            // placed before the collected text. For example, one found file whose registry check
            // fails still gives "Previous version check: OK", followed by its heading and
            // "Registry settings: INCORRECT".
            if (exception) versionInfo = torneTec.RealTimeTesting.SessionManagerPlugin.Properties.Resources.NoInformation;
            else if (validVersionFile) versionInfo = string.Format("Previous version check: OK\n\n{0}", versionInfo);
            else versionInfo = string.Format("Previous version check: INCORRECT\n\n{0}", versionInfo);
            return versionInfo;
        }

        /// <summary>
        /// Returns a string containing the registry check information.
        /// </summary>
        /// <returns>Registry check information as string.</returns>
        private string GetRegistryCheckInfo(string xmlPath, Version version, string versionPath, string globalPath, SupportInfoType infoType)
        {
            bool exception = false;
            bool validVersionRegistrySettings = true;
            string registryEntryInfo = string.Empty;
            // baseRegistryKey lives outside the loop, so a group without a recognised BaseKey
            // reuses the key opened for an earlier group. If the first examined group has none,
            // OpenSubKey is called on null and this section returns NoInformation.
            RegistryKey baseRegistryKey = null;
            try
            {
                // read the installation settings from the file xml file
                if (File.Exists(xmlPath))
                {
                    XmlDocument infoDoc = new XmlDocument();
                    infoDoc.Load(xmlPath);
                    foreach (XmlNode baseKeyGroupNode in infoDoc.SelectSingleNode("/RttInstallationSettings/InstallationSettings/RegistrySettings").ChildNodes)
                    {
                        // Platform x86 or x64 selects the 32- or 64-bit registry view; a missing
                        // or different value uses the default view of the running process.
                        RegistryView registryView = RegistryView.Default;
                        if (baseKeyGroupNode.Attributes["Platform"] != null)
                        {
                            if (baseKeyGroupNode.Attributes["Platform"].Value.Equals("x86"))
                            {
                                registryView = RegistryView.Registry32;
                            }
                            else if (baseKeyGroupNode.Attributes["Platform"].Value.Equals("x64"))
                            {
                                registryView = RegistryView.Registry64;
                            }
                        }

                        // An unrecognised BaseKey name leaves baseRegistryKey as it was.
                        if (baseKeyGroupNode.Attributes["BaseKey"] != null)
                        {
                            if (baseKeyGroupNode.Attributes["BaseKey"].Value.Equals("HKEY_CLASSES_ROOT"))
                            {
                                baseRegistryKey = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, registryView);
                            }
                            else if (baseKeyGroupNode.Attributes["BaseKey"].Value.Equals("HKEY_CURRENT_USER"))
                            {
                                baseRegistryKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, registryView);
                            }
                            else if (baseKeyGroupNode.Attributes["BaseKey"].Value.Equals("HKEY_LOCAL_MACHINE"))
                            {
                                baseRegistryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView);
                            }
                            else if (baseKeyGroupNode.Attributes["BaseKey"].Value.Equals("HKEY_USERS"))
                            {
                                baseRegistryKey = RegistryKey.OpenBaseKey(RegistryHive.Users, registryView);
                            }
                            else if (baseKeyGroupNode.Attributes["BaseKey"].Value.Equals("HKEY_CURRENT_CONFIG"))
                            {
                                baseRegistryKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentConfig, registryView);
                            }
                        }

                        // Only groups with a Name and CheckExist set to "true" are checked. The
                        // Platform and BaseKey of a skipped group are still evaluated, and can set
                        // the key used by later groups.
                        if (baseKeyGroupNode.Attributes["Name"] != null && baseKeyGroupNode.Attributes["CheckExist"] != null && baseKeyGroupNode.Attributes["CheckExist"].Value == "true")
                        {
                            string regSubKey = string.Format("{0}", baseKeyGroupNode.Attributes["Name"].Value.ToString());
                            // OpenSubKey returns null for a missing key, which is reported below
                            // and marks the section INCORRECT.
                            RegistryKey registrySubKey = baseRegistryKey.OpenSubKey(regSubKey);

                            if (registrySubKey != null)
                            {
                                foreach (XmlNode childNode in baseKeyGroupNode.ChildNodes)
                                {
                                    // Each value entry needs Name and CheckExist set to "true". A
                                    // comment or text child has no attribute collection, so
                                    // reading Attributes on it throws and the section becomes
                                    // NoInformation.
                                    if (childNode.Attributes["Name"] != null && childNode.Attributes["CheckExist"] != null && childNode.Attributes["CheckExist"].Value == "true")
                                    {
                                        object regValue = registrySubKey.GetValue(childNode.Attributes["Name"].Value.ToString());
                                        if (regValue != null)
                                        {
                                            // The stored value is compared through ToString with
                                            // an exact, case-sensitive match, so a DWORD of 1 is
                                            // compared as the text "1".
                                            string actualRegValue = regValue.ToString();
                                            string expectedRegValue = childNode.InnerXml.ToString();

                                            // RTT_INSTALLATION_PATH stands for the installation
                                            // folder of the version being checked. For version 3.1
                                            // or later, every value except InstallationRoot is
                                            // expected to point at its Main subfolder, e.g.
                                            // R\RealTimeTesting\3.2\Main. InstallationRoot, and
                                            // every value of older versions, must equal
                                            // versionPath itself, trailing separator included.
                                            if (expectedRegValue == "RTT_INSTALLATION_PATH")
                                            {
                                                Version versionToCompare = new Version("3.1");
                                                // For example, 3.1.2 counts as at least 3.1 and
                                                // takes the Main folder, while 3.0.5 falls to the
                                                // else branch and expects versionPath.
                                                if (!"InstallationRoot".Equals(childNode.Attributes["Name"].Value.ToString()) &&
                                                    (version >= versionToCompare))
                                                {
                                                    // Linux uses lower-case main. On a platform that is
                                                    // neither Linux nor Windows, the placeholder text
                                                    // itself stays the expected value.
                                                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                                                    {
                                                        expectedRegValue = Path.Combine(versionPath, "main");
                                                    }
                                                    else if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                                                    {
                                                        expectedRegValue = Path.Combine(versionPath, "Main");
                                                    }
                                                }
                                                else
                                                {
                                                    expectedRegValue = versionPath;
                                                }
                                            }

                                            // An existing value is compared only when CheckValue
                                            // is "true"; otherwise its existence alone passes.
                                            if (childNode.Attributes["CheckValue"] != null && childNode.Attributes["CheckValue"].Value == "true" && actualRegValue != expectedRegValue)
                                            {
                                                // Each mismatch is listed as
                                                // BaseKey\SubKey\ValueName, followed by the actual
                                                // and nominal values on their own indented lines.
                                                registryEntryInfo = string.Format("{0}\t\tRegistry value '{1}\\{2}\\{3}' is incorrect:\n\t\t\tactual value: {4}\n\t\t\tnominal value: {5}\n\n", registryEntryInfo, baseKeyGroupNode.Attributes["BaseKey"].Value.ToString(), regSubKey, childNode.Attributes["Name"].Value.ToString(), actualRegValue, expectedRegValue);
                                                validVersionRegistrySettings = false;
                                            }
                                        }
                                        else
                                        {
                                            // A missing value is always reported, whatever
                                            // CheckValue says.
                                            registryEntryInfo = string.Format("{0}\t\tRegistry value '{1}\\{2}\\{3}' not found.\n\n", registryEntryInfo, baseKeyGroupNode.Attributes["BaseKey"].Value.ToString(), regSubKey, childNode.Attributes["Name"].Value.ToString());
                                            validVersionRegistrySettings = false;
                                        }

                                    }
                                }
                                registrySubKey.Close();
                            }
                            else
                            {
                                registryEntryInfo = string.Format("{0}\t\tRegistry key '{1}\\{2}' not found.\n\n", registryEntryInfo, baseKeyGroupNode.Attributes["BaseKey"].Value.ToString(), regSubKey);
                                validVersionRegistrySettings = false;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                exception = true;
            }
            // On success the details are dropped and only the OK line is returned. On failure, the
            // INCORRECT line comes first, followed by the collected messages indented by two tabs.
            if (exception) registryEntryInfo = torneTec.RealTimeTesting.SessionManagerPlugin.Properties.Resources.NoInformation;
            else if (validVersionRegistrySettings) registryEntryInfo = "\tRegistry settings: OK\n\n";
            else registryEntryInfo = string.Format("\tRegistry settings: INCORRECT\n\n{0}", registryEntryInfo);
            return registryEntryInfo;
        }

        /// <summary>
        /// Returns a string containing the dependency information.
        /// </summary>
        /// <returns>Dependency information as string.</returns>
        private string GetDependencyCheckInfo(string xmlPath, Version version, string versionPath, string globalPath, string torneTecProgrammFilesDirectory, SupportInfoType infoType)
        {
            bool exception = false;
            bool validDependencySettings = true;
            string dependencyInfo = string.Empty;
            try
            {
                // read the installation settings from the file xml file
                if (File.Exists(xmlPath))
                {
                    XmlDocument infoDoc = new XmlDocument();
                    infoDoc.Load(xmlPath);
                    // The Files list comes from the previous-version file. If the element is
                    // missing, reading ChildNodes on null throws and this section returns
                    // NoInformation.
                    foreach (XmlNode versionNode in infoDoc.SelectSingleNode("/RttInstallationSettings/Dependencies/Files").ChildNodes)
                    {
                        // Only File elements with a Path and Check set to "true" are checked; any
                        // other child is skipped.
                        if (versionNode.Name == "File" && versionNode.Attributes["Path"] != null && versionNode.Attributes["Check"] != null && versionNode.Attributes["Check"].Value == "true")
                        {
                            string filePathAndFile = string.Empty;
                            // Besides Version and Global, the value "torneTecProgramFiles"
                            // resolves against the program files root; any other Path value takes
                            // the inner text as a complete path.
                            if (versionNode.Attributes["Path"].Value.Equals("Version"))
                            {
                                filePathAndFile = Path.Combine(versionPath, versionNode.InnerXml);
                            }
                            else if (versionNode.Attributes["Path"].Value.Equals("Global"))
                            {
                                filePathAndFile = Path.Combine(globalPath, versionNode.InnerXml);
                            }
                            else if(versionNode.Attributes["Path"].Value.Equals("torneTecProgramFiles"))
                            {
                                filePathAndFile = Path.Combine(torneTecProgrammFilesDirectory, versionNode.InnerXml);
                            }
                            else
                            {
                                filePathAndFile = versionNode.InnerXml;
                            }

                            // Only existence is tested. For example, Path Global with inner text
                            // bin\a.dll and a globalPath of R\RealTimeTesting\Global\ resolves to
                            // R\RealTimeTesting\Global\bin\a.dll. An empty resolved path is
                            // skipped.
                            if (filePathAndFile != null && filePathAndFile != string.Empty && !File.Exists(filePathAndFile))
                            {
                                dependencyInfo = string.Format("{0}\t\tFile '{1}' not found.\n\n", dependencyInfo, filePathAndFile);
                                validDependencySettings = false;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                exception = true;
            }
            // As in the registry check, the OK form carries no details, and any exception replaces
            // the section with NoInformation without affecting the outer report.
            if (exception) dependencyInfo = torneTec.RealTimeTesting.SessionManagerPlugin.Properties.Resources.NoInformation;
            else if (validDependencySettings) dependencyInfo = "\tDependencies: OK\n\n";
            else dependencyInfo = string.Format("\tDependencies: INCORRECT\n\n{0}", dependencyInfo);
            return dependencyInfo;
        }

        /// <summary>
        /// gets an empty list indicating that no file will be produced.
        /// </summary>
        public IEnumerable<string> Files
		{
			get
			{
				return new List<string>();
			}
		}

		/// <summary>
		/// produces and gets a string containing an XML representation of the relevant support information produced 
		/// by this collector/collection processor.
		/// </summary>
		public string XMLRepresentation
		{
			get
			{
                return GenerateInstallationCheckInfo(SupportInfoType.sitXMLRepresentation);
			}
		}

        #endregion

        #region ICollectSupportInformation Members

        /// <summary>
        /// marks the information as collected; the check itself is performed when the information is requested.
        /// </summary>
        public void CollectNow()
        {
            // The flag is never reset, so IsCollected stays true for the life of the instance.
            isCollected = true;
        }

		/// <summary>
		/// determines, if CollectNow() has already been called.
		/// </summary>
		public bool IsCollected
		{
			get
			{
				return isCollected;
			}
		}

		#endregion
	}
}
