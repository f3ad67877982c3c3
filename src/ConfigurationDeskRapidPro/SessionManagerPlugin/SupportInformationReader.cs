/*
 * Loads SupportInformation.xml from the assembly's folder and turns each SupportInformation
 * element, at any depth, into a SupportInformation object. The constructor reads eagerly, so a
 * reader is either populated or its construction fails. The LINQ query is deferred and runs only
 * inside AddRange, which is where all parsing errors surface. Only a missing file is translated
 * into SessionManagerException; other errors propagate as thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using torneTec.SessionManagerInterfaces.Exceptions;

namespace torneTec.ConfigurationDeskRapidPro.SessionManagerPlugin
{
    using System.Xml.Linq;

    internal class SupportInformationReader
    {
        private const string SupportInformationXml = "SupportInformation.xml";

        public SupportInformationReader()
        {
            SiList = ReadXml();
        }

        public List<SupportInformation> SiList { get; }

        public List<SupportInformation> ReadXml()
        {
            List<SupportInformation> si = new List<SupportInformation>();
            try
            {
                // The file must sit next to the executing assembly, not in the working directory.
                string xmlPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar + SupportInformationXml;
                XElement infoFromXml = XElement.Load(xmlPath);

                // Required: the ICollectSupportInformation attribute and the SupportFilesProperty
                // element, whose bool conversions throw when absent, and a Parameter element with
                // Path and Filemask children, since Value or Split on null throws. Optional:
                // Documentation, Displayname, Information, Service and Category become null, and a
                // missing Recursive attribute means false, while a present one must parse as true
                // or false or bool.Parse throws. Path and Filemask text are split on ';', so "a;b"
                // gives two entries.
                var siXml =
                    infoFromXml.Descendants("SupportInformation").Select(
                        c => new
                        {
                            C = c,
                            recursive = c.Element("Parameter")?.Attribute("Recursive")?.Value
                        }).Select(
                        a => new
                        {
                            Information = (string)a.C.Attribute("Information"),
                            Service = (string)a.C.Attribute("Service"),
                            Collectable = (bool)a.C.Attribute("ICollectSupportInformation"),
                            Documentation = a.C.Element("Documentation")?.Value,
                            Displayname = (string)a.C.Element("Displayname"),
                            Category = (string)a.C.Element("Category"),
                            Paths = a.C.Element("Parameter")?.Element("Path"),
                            Filemasks = (string)a.C.Element("Parameter")?.Element("Filemask"),
                            Recursive = (a.recursive != null) && bool.Parse(a.recursive),
                            SupportFilesProperty = (bool)a.C.Element("SupportFilesProperty")
                        }).Select(
                        v => new SupportInformation
                        {
                            Information = v.Information,
                            Documentation = v.Documentation,
                            DisplayName = v.Displayname,
                            Category = v.Category,
                            Service = v.Service,
                            Collectable = v.Collectable,
                            Paths = v.Paths.Value.Split(';'),
                            Filemasks = v.Filemasks.Split(';'),
                            Recursive = v.Recursive,
                            SupportFilesProperty = v.SupportFilesProperty
                        });
                // The deferred query is enumerated here, inside the try.
                si.AddRange(siXml);
            }
            catch (FileNotFoundException e)
            {
                // Other exceptions, such as malformed XML or a missing required element, are not
                // caught here and reach the caller unchanged.
                throw new SessionManagerException(Resources.ErrorNoXMLFileFound, e);
            }

            return si;
        }
    }
}
