using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace PelvaNorExchange.Templates
{
    /// <summary>
    /// Stores a script in the database as just its text, as ScribanScriptJsonConverter does in JSON;
    /// reading it builds a new script, compiled once its container attaches it.
    /// </summary>
    public class ScribanScriptToDatabaseConverter : ValueConverter<ScribanScript, string>
    {
        public ScribanScriptToDatabaseConverter()
            : base(script => script.ScriptText, text => new ScribanScript() { ScriptText = text })
        {
        }
    }
}
