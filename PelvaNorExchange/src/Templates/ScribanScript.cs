using PelvaNorExchange.Templates.Variables;
using evdaro.Scriban;
using evdaro.Wpf;
using System;
using System.Text.Json.Serialization;
using PelvaNorExchange.Models;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PelvaNorExchange.Templates {
    /// <summary>
    /// Stores a script in JSON as just its text; reading it builds a new script whose template is
    /// compiled only when a container is attached.
    /// </summary>
    public class ScribanScriptJsonConverter : System.Text.Json.Serialization.JsonConverter<ScribanScript> {
        public override ScribanScript Read(ref System.Text.Json.Utf8JsonReader reader, Type typeToConvert, System.Text.Json.JsonSerializerOptions options) {
            return new ScribanScript() { ScriptText = reader.GetString() };
        }

        public override void Write(System.Text.Json.Utf8JsonWriter writer, ScribanScript value, System.Text.Json.JsonSerializerOptions options) {
            writer.WriteStringValue(value.ScriptText);
        }
    }

    [System.Serializable]
    [JsonConverter(typeof(ScribanScriptJsonConverter))]
    public class ScribanScript : NotifyPropertyChanged, System.IEquatable<ScribanScript> {
        [NonSerialized]
        private ScribanTemplate _scribanTemplate;

        [NonSerialized]
        internal IScriptingContainer ScriptingContainer;

        private string _scriptText = "";

        public string ScriptText {
            get => _scriptText;
            // Setting the same text is a no-op; otherwise every binding is refreshed through the
            // empty property name and the script is recompiled.
            set {
                if (value == _scriptText) {
                    return;
                }
                _scriptText = value;
                OnPropertyChanged("ScriptText");
                OnPropertyChanged("");

                //compile script to take any reference not updated in time or missing in case the script is executed from an another round without the missing reference in the same race
                CompileScript();
            }
        }

        [JsonIgnore]
        public ScribanTemplate ScribanTemplate {
            get => _scribanTemplate;
            set {
                if (Equals(value, _scribanTemplate)) {
                    return;
                }
                _scribanTemplate = value;
                OnPropertyChanged(nameof(ScribanTemplate));
            }
        }

        /// <summary>
        /// Loads the "variables" if necessary and compiles the Script into ScribanTemplate.
        /// </summary>
        /// <param name="scribanContainer"></param>
        public void CompileScript(IScriptingContainer scribanContainer = null) {
            scribanContainer ??= ScriptingContainer;
            if (scribanContainer != null) {
                scribanContainer.UpdateScriptingContext();
                ScribanTemplate = scribanContainer.ScribanContext.GetTemplate(ScriptText);
            }

            ScriptingContainer = scribanContainer;
        }

        public void CompileScript(string scriptText, IScriptingContainer scribanContainer = null) {
            ScriptText = scriptText;
            CompileScript(scribanContainer);
        }

        /// <summary>
        /// Always returns false, so EF Core's change tracking (DatabaseContext stores a script through
        /// its converter) sees a script whose text was edited in place as modified and saves it.
        /// </summary>
        public bool Equals(ScribanScript other) {
            return false;
        }

        /// <inheritdoc />
        public override bool Equals(object obj) => Equals(obj as ScribanScript);

        /// <inheritdoc />
        public override int GetHashCode() => System.HashCode.Combine(_scriptText);
    }
}
