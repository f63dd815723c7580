/*
 * Holds the script text that a JintScript compiles and runs; the parameterless constructor leaves
 * Script null until it is assigned.
 */
namespace evdaro.Scripting.Jint
{
    [Serializable]
    public class JintScriptSettings
    {
        public string Script { get; set; } = null!;

        public JintScriptSettings()
        {
            
        }

        public JintScriptSettings(string script)
        {
            Script = script;
        }
    }
}
