using torneTec.RealTimeTesting.SessionManagerPlugin.Properties;
using torneTec.SessionManager.Interfaces.Support;
using torneTec.SessionManager.Interfaces.Support.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

namespace torneTec.RealTimeTesting.SessionManagerPlugin.Support.Dependencies
{
    /// <summary>
    /// An Instance of this class offers a bunch of information about the external dependencies of the RTT MServer
    /// Python Wrapper (the files listed in the support information xml file and the directories containing them)
    /// It implements the ISupportInformation interface so that the RTT MServer Python Wrapper can easily add
    /// relevant information for RTT support
    /// </summary>
    class DependencyInfo : ISupportInformation, ICollectSupportInformation
    {
        /// <summary>
        ///  an instance of the dependency info service that collects the dependency related files
        /// </summary>
        IDependencyInfoService dependencyService;
        /// <summary>
        ///  Full path of a xml file holding some general information about directory structure
        /// </summary>
        string supportInformationXmlPath;

        /// <summary>
        /// Full path of the RTT Version related root directory (conains version and global subdirectories)
        /// </summary>
        string versionRootDirectory;

        /// <summary>
        /// Full path of the RTT global directory (contains only globally setted stuff like license directory)
        /// </summary>
        string globalRootDirectory;

        /// <summary>
        /// Full path of the torneTec program files directory where some RTT files are stored (e.g. RTT executables)
        /// </summary>
        string torneTecProgrammFilesDirectory;

        // constructor gets the services it uses from the given service provider
        internal DependencyInfo(string informationXmlPath, string versionRootDir, string globalRootDir, string torneTecProgramFilesDir, IServiceProvider supportServices)
        {
            // An IServiceProvider returns null for an unregistered service, and every member below
            // then fails on dependencyService.
            dependencyService = (IDependencyInfoService)supportServices.GetService(typeof(IDependencyInfoService));

            supportInformationXmlPath = informationXmlPath;
            versionRootDirectory = versionRootDir;
            globalRootDirectory = globalRootDir;
            torneTecProgrammFilesDirectory = torneTecProgramFilesDir;
        }


        /// <summary>
        /// Retrieval of RTT MServer Python wrappers dependency Information content provider
        /// </summary>
        public SupportCategory Category
        {
            get { return SupportCategory.scPythonWrapperDependencyInfo ; }
        }
        /// <summary>
        /// Retrieves displayable name of RTT MServer Python wrappers dependency Information content provider
        /// </summary>
        public string DisplayName
        {
            get { return Resources.DependencyInfoCaption; }
        }
        /// <summary>
        /// Retrieves a string describing the content of RTT MServer Python wrappers dependency Information 
        /// content provider 
        /// </summary>
        public string Documentation
        {
            get { return Resources.DependencyInfoDoc; }
        }
        /// <summary>
        /// Retrieves a string uniquely identifying the content of RTT MServer Python wrappers dependency Information 
        ///  content provider. Please note this string is now extended by Version numbers of file content
        /// </summary>
        public string DisplayRepresentation
        {
            get 
            {
                string result = dependencyService.DisplayRepresentation;
                string oldResult = result;
                if (String.IsNullOrEmpty(result))
                {
                    // A null or empty service result is shown as the placeholder text, never as an
                    // empty string.
                    result = Resources.NoFilesInfo;
                }
                else
                {
                    try
                    {
                        string filePattern = @"File: (.+\.py[c]?), File version: 0.0.0.0";
                        string replacePattern = @"File: {0}, File version: {1},";
                        MatchCollection matches = Regex.Matches(result, filePattern);
                        foreach (Match currentMatch in matches)
                        {
                            FileInfo currentFileInfo = new FileInfo(currentMatch.Groups[1].Captures[0].Value);
                            if (currentFileInfo.Exists)
                            {
                                string source;
                                using (StreamReader reader = currentFileInfo.OpenText())
                                {
                                    source = reader.ReadToEnd();
                                }
                                int fileVersionStart = source.IndexOf("$Revision: ");
                                if (fileVersionStart >= 0)
                                {
                                    // Skip the 11 characters of "$Revision: " so the index points
                                    // at the number.
                                    fileVersionStart += 11;
                                    // With "$Revision: 1234 $" this gives "1234". A missing " $"
                                    // makes IndexOf return -1, so the length goes negative and the
                                    // entry keeps 0.0.0.0.
                                    int fileVersionlength = source.IndexOf(" $", fileVersionStart) - fileVersionStart;
                                    if (fileVersionlength > 0)
                                    {
                                        string fileVersion = source.Substring(fileVersionStart, fileVersionlength);
                                        string oldStr = string.Format(replacePattern, currentMatch.Groups[1].Captures[0].Value, "0.0.0.0");
                                        string newStr = string.Format(replacePattern, currentMatch.Groups[1].Captures[0].Value, fileVersion);
                                        // Replace rewrites every identical occurrence, so a file
                                        // listed twice gets its revision in both places.
                                        result = result.Replace(oldStr, newStr);
                                    }
                                }
                            }
                        }
                    }
                    catch (System.Exception)
                    {

                        // Any failure, such as an unreadable file, drops all substitutions made so
                        // far, so the text is either fully updated or unchanged.
                        result = oldResult;
                    }
                }
                return result; 
            }
        }
        /// <summary>
        /// Delivers a list of all files where this support information relates too
        /// </summary>
        public IEnumerable<string> Files
        {
            // Always empty; the reported files come from dependencyService instead.
            get { return new List<string>() {}; }
        }

        /// <summary>
        /// Retrieves a string having an XML representation of RTT MServer Python wrappers dependency 
        /// Information content provider
        /// </summary>
        public string XMLRepresentation
        {
            get { return dependencyService.XMLRepresentation; }
        }
        /// <summary>
        /// Starts the retrieval of all RTT MServer Python wrappers dependency Information immediately
        /// so that the content is probably ready when someone later tries to get this information.
        /// Some services may not support this method as it may be to costly to have all
        /// this information loaded in memory
        /// </summary>
        public void CollectNow()
        {
            List<string> installationCheckFiles = new List<string>();
            List<string> directoryNames = new List<string>();

            // the content of the support information xml file is also taken into account to determinate the directories
            // where FileList service searches for external RTT dependencies
            try
            {
                if (File.Exists(supportInformationXmlPath))
                {
                    XmlDocument dependencyDoc = new XmlDocument();
                    dependencyDoc.Load(supportInformationXmlPath);

                    // A missing Files node makes this null, so ChildNodes throws and the empty
                    // catch below leaves the list empty.
                    XmlNode dependencyQuery = dependencyDoc.SelectSingleNode("/RttInstallationSettings/Dependencies/Files");
                    foreach (XmlNode child in dependencyQuery.ChildNodes)
                    {
                        if (child.Name == "File")
                        {
                            //its a neew version contaiing a path attribute
                            if (child.Attributes["Path"] != null)
                            { 
                                // Path values are compared case-sensitively; any other value skips
                                // the entry.
                                if (child.Attributes["Path"].Value.Equals("Version"))
                                {
                                    installationCheckFiles.Add(Path.Combine(versionRootDirectory, child.InnerXml));
                                }
                                else if (child.Attributes["Path"].Value.Equals("Global"))
                                {
                                    installationCheckFiles.Add(Path.Combine(globalRootDirectory, child.InnerXml));
                                }
                                else if (child.Attributes["Path"].Value.Equals("torneTecProgramFiles"))
                                {
                                    installationCheckFiles.Add(Path.Combine(torneTecProgrammFilesDirectory, child.InnerXml));
                                }
                            }
                            //its an old version that does not contain a path attribute and has a path relativ to installation dir
                            else
                            {
                                // Without a Path attribute the text is used unchanged, so a
                                // relative entry is checked later against the process's current
                                // directory.
                                installationCheckFiles.Add(child.InnerXml);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // setting FileListService parameter (folder and file search patterns)
            directoryNames.Add(Path.GetDirectoryName(versionRootDirectory));
            // The parents of both roots are always scanned, even when they don't exist. For
            // example, a version root of C:\RTT\1.0 adds C:\RTT.
            directoryNames.Add(Path.GetDirectoryName(globalRootDirectory));

            foreach (string currentFileName in installationCheckFiles)
            {
                bool add = true;
                string extractedDirName = Path.GetDirectoryName(currentFileName); // A/B/file.dll -> A/B

                // second loop can only restrict the directory entries...
                foreach (string currentDirName in directoryNames)
                {
                    // A folder is added only if it exists and is not already listed. The
                    // comparison is exact, so a different case or a trailing separator gives a
                    // duplicate entry.
                    if (currentDirName == extractedDirName || !Directory.Exists(extractedDirName))
                        add = false;
                }

                // add new directory entry
                if (add)
                {
                    directoryNames.Add(extractedDirName);
                }
            }

            // setting FileListService parameters
            dependencyService.RootFolders = directoryNames.ToArray();
            // Only the listed folders themselves are scanned, not their subfolders. That is why
            // each dependency's own folder is added above.
            dependencyService.SearchPatterns = new string[] { "*.*" };
            dependencyService.SearchRecursively = false;

            // perform central information retrieval
            ((ICollectSupportInformation)dependencyService).CollectNow();
        }

        /// <summary>
        /// Determines if collection of RTT MServer Python wrappers dependency Information content is completed already
        /// </summary>
        public bool IsCollected
        {
            get { return ((ICollectSupportInformation)dependencyService).IsCollected ; }
        }
    }
}
