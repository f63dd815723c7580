/*
 * Serves named strings from the embedded resource table "evdaro.Licensing.Localization.Strings" in
 * this assembly. Each static property forwards one fixed key to a single shared ResourceManager.
 * The manager is built on the first read of ResourceManager and reused after that. Every lookup
 * passes the shared Culture value, so setting Culture once changes the language of all later
 * reads. Nothing is cached here except the manager, so each property read does a fresh lookup.
 */
namespace evdaro.Licensing.Localization {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Strings {

        /// <summary>
        /// Shared by every property below; it stays null until the ResourceManager getter first
        /// runs.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Culture given to every GetString call. While it is null, ResourceManager falls back to
        /// the calling thread's current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Has no instance state, because all data and members are static.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            // Creates the manager only when the field is still null, then returns that same
            // instance on every later read. Because each string property goes through this getter,
            // the first string read also triggers the creation.
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    // The base name must match the embedded resource's name in the assembly that
                    // holds this class. If no matching resources can be found, GetString throws
                    // MissingManifestResourceException at the first lookup rather than here.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("evdaro.Licensing.Localization.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }

            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Property names and resource keys differ in this group: Message01 reads "Error",
        /// Message02 reads "OK", and Message03 to Message08 read the keys written in their getters.
        /// To point a property at another entry, change the key literal; the property name has no
        /// effect on the lookup. GetString returns null when the key exists neither for the
        /// requested culture nor in the neutral resources.
        /// </summary>
        public static string Message01 {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }

        public static string License {
            get {
                return ResourceManager.GetString("License", resourceCulture);
            }
        }

        public static string Message02 {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }

        public static string Message03 {
            get {
                return ResourceManager.GetString("LicenseDetails", resourceCulture);
            }
        }

        public static string Message04 {
            get {
                return ResourceManager.GetString("StateNoLicenseFilePresent", resourceCulture);
            }
        }

        public static string Message05 {
            get {
                return ResourceManager.GetString("StateValidLicensePresent", resourceCulture);
            }
        }

        public static string Message06 {
            get {
                return ResourceManager.GetString("StateLicenseExpired", resourceCulture);
            }
        }

        public static string Message07 {
            get {
                return ResourceManager.GetString("StateRestrictionExpired", resourceCulture);
            }
        }

        public static string Message08 {
            get {
                return ResourceManager.GetString("StateLicenseParsingError", resourceCulture);
            }
        }

        /// <summary>
        /// From here through Message23 each getter forwards an opaque key literal. The link between
        /// a MessageNN property and its entry exists only in these literals, so keep them in step
        /// with the resource table when entries are added or renamed.
        /// </summary>
        public static string Message09 {
            get {
                return ResourceManager.GetString("sv9iq13_201", resourceCulture);
            }
        }

        public static string Message10 {
            get {
                return ResourceManager.GetString("sv9iq13_278", resourceCulture);
            }
        }

        public static string Message11 {
            get {
                return ResourceManager.GetString("sv9iq13_281", resourceCulture);
            }
        }

        public static string Message12 {
            get {
                return ResourceManager.GetString("sv9iq13_276", resourceCulture);
            }
        }

        public static string Message13 {
            get {
                return ResourceManager.GetString("sv9iq13_291", resourceCulture);
            }
        }

        public static string Message14 {
            get {
                return ResourceManager.GetString("sv9iq13_560", resourceCulture);
            }
        }

        public static string Message15 {
            get {
                return ResourceManager.GetString("sv9iq13_573", resourceCulture);
            }
        }

        public static string Message16 {
            get {
                return ResourceManager.GetString("sv9iq13_569", resourceCulture);
            }
        }

        public static string Message17 {
            get {
                return ResourceManager.GetString("sv9iq13_566", resourceCulture);
            }
        }

        public static string Message18 {
            get {
                return ResourceManager.GetString("sv9iq13_570", resourceCulture);
            }
        }

        public static string Message19 {
            get {
                return ResourceManager.GetString("sv9iq13_574", resourceCulture);
            }
        }

        public static string Message20 {
            get {
                return ResourceManager.GetString("sv9iq13_584", resourceCulture);
            }
        }

        public static string Message21 {
            get {
                return ResourceManager.GetString("sv9iq13_575", resourceCulture);
            }
        }

        public static string Message22 {
            get {
                return ResourceManager.GetString("sv9iq13_576", resourceCulture);
            }
        }

        public static string Message23 {
            get {
                return ResourceManager.GetString("sv9iq13_556", resourceCulture);
            }
        }
    

        /// <summary>
        /// From here to the end of the class, each property name is the same as the key it reads.
        /// Renaming a property leaves the lookup unchanged unless its string literal is edited as
        /// well.
        /// </summary>
        public static string sdf {
            get {
                return ResourceManager.GetString("sdf", resourceCulture);
            }
        }

        public static string sdh {
            get {
                return ResourceManager.GetString("sdh", resourceCulture);
            }
        }

        public static string sdj {
            get {
                return ResourceManager.GetString("sdj", resourceCulture);
            }
        }

        public static string sdk {
            get {
                return ResourceManager.GetString("sdk", resourceCulture);
            }
        }

        public static string sdl {
            get {
                return ResourceManager.GetString("sdl", resourceCulture);
            }
        }

        public static string sdm {
            get {
                return ResourceManager.GetString("sdm", resourceCulture);
            }
        }

        public static string sdn {
            get {
                return ResourceManager.GetString("sdn", resourceCulture);
            }
        }

        public static string sdo {
            get {
                return ResourceManager.GetString("sdo", resourceCulture);
            }
        }

        public static string sdp {
            get {
                return ResourceManager.GetString("sdp", resourceCulture);
            }
        }

        public static string sdq {
            get {
                return ResourceManager.GetString("sdq", resourceCulture);
            }
        }

        public static string sds {
            get {
                return ResourceManager.GetString("sds", resourceCulture);
            }
        }

        public static string sdw {
            get {
                return ResourceManager.GetString("sdw", resourceCulture);
            }
        }

        /// <summary>
        /// Any new string follows the same pattern: add the entry to the resource table, then add a
        /// property whose getter passes that exact key together with resourceCulture.
        /// </summary>
        public static string sdx {
            get {
                return ResourceManager.GetString("sdx", resourceCulture);
            }
        }
    }
}
