/*
 * Reads three metadata values from a helpset opened as a zip archive, taking each from the name of
 * an entry that carries the marker extension: release, external id and language. When an entry is
 * missing or its name is empty, each value falls back to a default. Call Read after constructing
 * the reader; until then the values are null and Valid is false. The entry list is loaded once, on
 * first access, and cached. Each read catches its own exceptions and reports success, and Valid
 * combines the three results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using torneTec.Help.SessionManagerPlugin.Logging;

namespace torneTec.Help.SessionManagerPlugin.HelpInstaller
{
    /// <summary>
    /// Helpset meta data reader.
    /// </summary>
    public class HelpsetMetaDataReader
    {
        private readonly ILogger logger;

        private readonly string helpsetFilepath;

        /// <summary>
        /// The list is fully built before the archive is disposed, and later code reads only each
        /// entry's Name.
        /// </summary>
        private IEnumerable<ZipArchiveEntry> helpsetArchiveFileList;

        /// <summary>
        /// Initializes a new instance of the <see cref="HelpsetMetaDataReader"/> class.
        /// </summary>
        /// <param name="logger">Logger.</param>
        /// <param name="helpsetFilepath">Path to helpset.</param>
        public HelpsetMetaDataReader(ILogger logger, string helpsetFilepath)
        {
            this.logger = logger;
            this.helpsetFilepath = helpsetFilepath;
            this.Valid = false;
        }

        private IEnumerable<ZipArchiveEntry> HelpsetArchiveFileList
        {
            get
            {
                // Only a successful load is cached. After a failure, each later read tries to open
                // the file again and logs its own error.
                if (this.helpsetArchiveFileList != null)
                {
                    return this.helpsetArchiveFileList;
                }

                if (!File.Exists(this.helpsetFilepath))
                {
                    // The exception message is the field name itself, not the path.
                    throw new FileNotFoundException(nameof(this.helpsetFilepath));
                }

                // OpenRead throws InvalidDataException for a file that is not a valid zip. The
                // Read methods catch this case separately.
                using (ZipArchive archive = ZipFile.OpenRead(this.helpsetFilepath))
                {
                    this.helpsetArchiveFileList = archive.Entries.ToList();
                }

                return this.helpsetArchiveFileList;
            }
        }

        /// <summary>
        /// Gets bool value indicating whether the reader is valid or not.
        /// </summary>
        public bool Valid { get; private set; }

        /// <summary>
        /// Gets the release.
        /// </summary>
        public string Release { get; private set; }

        /// <summary>
        /// Gets the external id.
        /// </summary>
        public string ExternalId { get; private set; }

        /// <summary>
        /// Gets the language.
        /// </summary>
        public string Language { get; private set; }

        /// <summary>
        /// Gets bool value indicating whether the reader has a release or not.
        /// </summary>
        public bool HasRelease
        {
            get
            {
                return !string.IsNullOrEmpty(this.Release);
            }
        }

        /// <summary>
        /// Gets bool value indicating whether the reader has an external id or not.
        /// </summary>
        public bool HasExternalId
        {
            get
            {
                return !string.IsNullOrEmpty(this.ExternalId);
            }
        }

        /// <summary>
        /// Gets bool value indicating whether the reader has a language or not.
        /// </summary>
        public bool HasLanguage
        {
            get
            {
                return !string.IsNullOrEmpty(this.Language);
            }
        }

        /// <summary>
        /// Reads the meta data from the helpset.
        /// </summary>
        public void Read()
        {
            // The three reads are separate statements, so all of them run even if an earlier one
            // fails. The first one triggers the archive load.
            var releaseValid = this.ReadRelease();
            var externalIdValid = this.ReadExternalId();
            var languageValid = this.ReadLanguage();

            this.Valid = releaseValid && externalIdValid && languageValid;
        }

        /// <summary>
        /// Reads the release.
        /// </summary>
        /// <returns>Returns bool value indicating whether the read was successful or not.</returns>
        private bool ReadRelease()
        {
            try
            {
                string release;

                // Entries are matched on the file-name part alone, case-sensitively, so an entry
                // in any folder counts, and the first one in archive order wins. For example,
                // content/RLS2019-A.release gives the release RLS2019-A.
                var releaseEntry = this.HelpsetArchiveFileList.FirstOrDefault(e => string.Equals(Path.GetExtension(e.Name), Constants.FileExtensionRelease));
                if (releaseEntry == null)
                {
                    release = Constants.DefaultValueRelease;
                    this.logger.Log($"Warning: No release file. Using default: {release}", MessageType.Info);
                }
                else
                {
                    release = Path.GetFileNameWithoutExtension(releaseEntry.Name);
                }

                // This covers an entry named just ".release", whose name without the extension is
                // empty.
                if (string.IsNullOrEmpty(release))
                {
                    release = Constants.DefaultValueRelease;
                    this.logger.Log($"Warning: Release value is empty. Using default: {release}", MessageType.Info);
                }

                this.Release = release;
                this.logger.Log($"Info: Release: {this.Release}", MessageType.Info);

                return true;
            }
            catch (InvalidDataException ex)
            {
                this.logger.Log($"Unable to read Helpset: {ex.Message}", MessageType.Error);
            }
            catch (Exception ex)
            {
                this.logger.Log(ex, MessageType.Error);
            }

            // On failure the property stays null, so HasRelease is false and no --release argument
            // is built.
            return false;
        }

        /// <summary>
        /// Reads the external id.
        /// </summary>
        /// <returns>Returns bool value indicating whether the read was successful or not.</returns>
        private bool ReadExternalId()
        {
            try
            {
                // The fallback is the helpset file name without its extension. For example,
                // C:\h\ABC_123.cobz gives ABC_123.
                var externalId = Path.GetFileNameWithoutExtension(this.helpsetFilepath);

                var externalIdEntry = this.HelpsetArchiveFileList.FirstOrDefault(e => string.Equals(Path.GetExtension(e.Name), Constants.FileExtensionExternalId));
                if (externalIdEntry == null)
                {
                    this.logger.Log($"Warning: No external id file. Using fallback: {externalId}", MessageType.Info);
                }
                else
                {
                    externalId = Path.GetFileNameWithoutExtension(externalIdEntry.Name);
                }

                // This check also treats a whitespace-only entry name as missing.
                if (string.IsNullOrWhiteSpace(externalId))
                {
                    externalId = Path.GetFileNameWithoutExtension(this.helpsetFilepath);
                    this.logger.Log($"Warning: External id value is null or empty. Using fallback: {externalId}", MessageType.Info);
                }

                this.ExternalId = externalId;
                this.logger.Log($"Info: ExternalId: {this.ExternalId}", MessageType.Info);
                return true;
            }
            catch (InvalidDataException ex)
            {
                this.logger.Log($"Unable to read Helpset: {ex.Message}", MessageType.Error);
            }
            catch (Exception ex)
            {
                this.logger.Log(ex, MessageType.Error);
            }

            return false;
        }

        /// <summary>
        /// Reads the language.
        /// </summary>
        /// <returns>Returns bool value indicating whether the read was successful or not.</returns>
        private bool ReadLanguage()
        {
            try
            {
                string language;

                var languageEntry = this.HelpsetArchiveFileList.FirstOrDefault(e => string.Equals(Path.GetExtension(e.Name), Constants.FileExtensionLanguage));
                if (languageEntry == null)
                {
                    language = Constants.LanguageValueEnglish;
                    this.logger.Log($"Warning: No language file. Using default: {Constants.LanguageValueEnglish}", MessageType.Info);
                    // Any occurrence of "jpn" in the lowercased full path switches the default to
                    // ja-jp. For example, C:\Help\JPN\x.cobz gives ja-jp.
                    if (this.helpsetFilepath.ToLower().Contains(Constants.LanguageMarkerHelpsetPathJapanese))
                    {
                        language = Constants.LanguageValueJapanese;
                    }
                }
                else
                {
                    // The value is taken as written, so de-de.language gives "de-de". No check is
                    // made against known languages.
                    language = Path.GetFileNameWithoutExtension(languageEntry.Name);
                }
                
                if (string.IsNullOrEmpty(language))
                {
                    language = Constants.LanguageValueEnglish;
                    this.logger.Log($"Warning: Language value is null or empty. Using default: {Constants.LanguageValueEnglish}", MessageType.Info);
                    if (this.helpsetFilepath.ToLower().Contains(Constants.LanguageMarkerHelpsetPathJapanese))
                    {
                        language = Constants.LanguageValueJapanese;
                    }
                }
                
                this.Language = language;
                this.logger.Log($"Info: {this.Language}", MessageType.Info);

                return true;
            }
            catch (InvalidDataException ex)
            {
                // A corrupt archive is logged with its message only. Other exceptions, such as the
                // missing-file case, are logged in full below.
                this.logger.Log($"Unable to read Helpset: {ex.Message}", MessageType.Error);
            }
            catch (Exception ex)
            {
                this.logger.Log(ex, MessageType.Error);
            }

            return false;
        }
    }
}
