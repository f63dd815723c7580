/*
 * Finds licence files in a set of directories and loads each one through XmlLicense with a strings
 * code. It keeps one of them as the active licence and maps load failures to a LicensingStates
 * value and a message. Evaluate must run before the other members: it refills Licenses, picks
 * License, and sets State, StateText and HasAnyLicense, which the accessors then read. The field,
 * restriction and feature accessors ask only the chosen License, except GetFields, which merges
 * every valid loaded licence.
 */
using System.Diagnostics;
using System.IO;
using Babel.Licensing;

namespace evdaro.Licensing.Xml {
    internal class XmlLicensing {
        public XmlLicense License { get; set; }
        public LicensingStates State { get; private set; }
        public string StateText { get; private set; }

        private string _stringsCode;
        private string[] _licenseDirectories;
        private string[] _licenseFilenames;

        /// <summary>
        /// With no directories given, the executable's folder is searched; with no filenames given,
        /// the strings code itself is used as the base name.
        /// </summary>
        public XmlLicensing(string stringsCode, string[]? licenseDirectories = null, string[]? licenseFilenames = null) {
            _stringsCode = stringsCode;
            _licenseDirectories = licenseDirectories ?? new[] { GetExecutableDirectory() };
            _licenseFilenames = licenseFilenames ?? new[] { stringsCode };
        }

        public static string GetExecutableDirectory() {
            // Uses the main module of the running process, so a hosting process yields the host's
            // folder.
            var a = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            return a;
        }

        public LicensingStates Evaluate() {
            try {
                // The list is cleared on every call, so licences from an earlier evaluation never
                // linger.
                Licenses = new List<XmlLicense>();

                foreach (var licenseDirectory in _licenseDirectories) {
                    foreach (var licenseFilename in _licenseFilenames) {
                        // A name with an extension is loaded as one file, used as is when rooted
                        // and otherwise joined to the directory; any load error simply skips it.
                        if (Path.HasExtension(licenseFilename)) {
                            try {
                                var fileName = Path.IsPathRooted(licenseFilename) ? licenseFilename : Path.Combine(licenseDirectory, licenseFilename);
                                var license = Evaluate(fileName);
                                if (license != null) Licenses.Add(license);
                            }
                            catch (Exception ex) { }
                            // Without this, a name with an extension would also go through the
                            // pattern search below.
                            continue;
                        }

                        // A name without an extension matches files of the form name.anything.ext,
                        // so base name App finds files such as App.site.licx or App.a.license.xml.
                        var fileExtensions = new[] { "licx", "license.xml", "lic.xml" };
                        foreach (var fileExtension in fileExtensions) {
                            // A missing directory is skipped instead of letting GetFiles throw.
                            if (!Directory.Exists(licenseDirectory)) continue;
                            var files = Directory.GetFiles(licenseDirectory, licenseFilename + ".*." + fileExtension);
                            foreach (var file in files) {
                                try {
                                    var fileName = Path.Combine(licenseDirectory, file);
                                    var license = Evaluate(fileName);
                                    // Unlike the single-file branch, pattern matches that report
                                    // NoLicenseFilePresent are not kept.
                                    if(license != null && license.State != LicensingStates.NoLicenseFilePresent) 
                                        Licenses.Add(license);
                                }
                                catch (Exception ex) { }
                            }
                        }
                    }
                }
                // The choice order is the first valid licence, then the first trial, then
                // whichever loaded first. With none loaded, the state becomes NoLicenseFilePresent
                // with empty text.
                var l = Licenses.FirstOrDefault(l => l.State == LicensingStates.ValidLicensePresent);
                if (l == null) l = Licenses.FirstOrDefault(l => l.State == LicensingStates.Trial) ?? Licenses.FirstOrDefault();
                License = l;
                if (License != null) {
                    State = License.State;
                    StateText = License.StateText;
                }
                else {
                    State = LicensingStates.NoLicenseFilePresent;
                    StateText = "";
                }
            }
            catch (FileNotFoundException e) {
                //license file not found  / licensing not enabled
                State = LicensingStates.NoLicenseFilePresent;
                StateText = "";
            }
            catch (LicenseException e) {
                // When the licence exception wraps a missing file, State and StateText keep their
                // earlier values.
                if (!(e.InnerException is FileNotFoundException)) {
                    // Babel statuses collapse into four states. Format, signature and assembly
                    // problems become LicenseParsingError, time rollback counts as expiry, and an
                    // invalid restriction counts as RestrictionExpired.
                    switch (e.Status) {
                        case global::Babel.Licensing.LicenseStatus.InternalError:
                        case global::Babel.Licensing.LicenseStatus.BadLicenseFormat:
                        case global::Babel.Licensing.LicenseStatus.AssemblyNotSigned:
                        case global::Babel.Licensing.LicenseStatus.AssemblyNotLicensed:
                        case global::Babel.Licensing.LicenseStatus.ComponentNotLicensed:
                        case global::Babel.Licensing.LicenseStatus.NoSignature:
                        case global::Babel.Licensing.LicenseStatus.NoPublicKey:
                        case global::Babel.Licensing.LicenseStatus.InvalidSignature:
                        case global::Babel.Licensing.LicenseStatus.BadRestrictionFormat:
                        case global::Babel.Licensing.LicenseStatus.MultipleLicenseValidationErrors:
                            State = LicensingStates.LicenseParsingError;
                            break;
                        case global::Babel.Licensing.LicenseStatus.TimeRollback:
                        case global::Babel.Licensing.LicenseStatus.LicenseExpired:
                            State = LicensingStates.LicenseExpired;
                            break;
                        case global::Babel.Licensing.LicenseStatus.InvalidRestriction:
                        case global::Babel.Licensing.LicenseStatus.RestrictionExpired:
                            State = LicensingStates.RestrictionExpired;
                            break;
                        case global::Babel.Licensing.LicenseStatus.Valid:
                            State = LicensingStates.ValidLicensePresent;
                            break;
                        default:
                            // An unmapped status escapes Evaluate as ArgumentOutOfRangeException,
                            // because it is thrown inside the catch.
                            throw new ArgumentOutOfRangeException();
                    }
                    StateText = GetStateText(e);
                }
            }
            catch (Exception e) {
                // Any other failure counts as a parsing error, with the whole exception chain as
                // its text.
                State = LicensingStates.LicenseParsingError;
                StateText = GetStateText(e);
            }
            // This is computed after the catches, so it reflects whatever was loaded before a
            // failure.
            HasAnyLicense = Licenses.Any();
            return State;
        }

        private XmlLicense Evaluate(string filename) {
            // Returns whatever XmlLicense.DeserializeLicenseFile gives for the path and strings
            // code; its exceptions go to the calling loops, which swallow them.
            return XmlLicense.DeserializeLicenseFile(filename, _stringsCode);
        }

        /// <summary>
        /// These return empty strings when no licence is chosen, while the accessors below return
        /// null.
        /// </summary>
        public string Licensee => License?.Licensee ?? "";
        public string LicenseId => License?.LicenseId ?? "";

        public string LicenseFilename => License?.Filename ?? "";

        public List<XmlLicense> Licenses { get; set; }

        public bool HasAnyLicense { get; private set; }
        public string GetLicenseSummary() {
            return License?.GetSummaryText();
        }
        public LicenseRestriction GetRestriction(string name) {
            return License?.GetRestriction(name);
        }
        public Field GetField(string name) {
            return License?.GetField(name);
        }
        public LicensingState GetFeature(string name) {
            return License?.GetFeature(name);
        }

        public List<Field> GetFields(string name) {
            var fields = new List<Field>();
            // Every loaded licence with IsValid contributes, not only the chosen one, in load
            // order.
            foreach (var license in Licenses.Where(l => l.IsValid)) {
                var fields2 = license.GetFields(name);
                if (fields2.Any()) fields.AddRange(fields2);
            }
            return fields;
        }

        /// <summary>
        /// The public key the licence files are signed for, an embedded resource of the program;
        /// null when the program carries none (as here: no key is made).
        /// </summary>
        internal static byte[] GetKeyDataFromResources() {
            using var stream = typeof(XmlLicensing).Assembly.GetManifestResourceStream("evdaro.Licensing.Xml.LicenseKey.snk");
            if (stream == null) return null;
            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }

        internal static string GetStateText(Exception ex) {
            var exs = new List<Exception>();
            void GetExceptions(List<Exception> exs, Exception ex) {
                exs.Add(ex);
                if (ex.InnerException != null) GetExceptions(exs, ex.InnerException);
            }

            // Walks the InnerException chain from the outermost exception and joins the messages
            // with " / ". An exception wrapping one inner exception yields "outer message / inner
            // message".
            GetExceptions(exs, ex);
            return string.Join(" / ", exs.Select(x => x.Message));
        }
    }
}
