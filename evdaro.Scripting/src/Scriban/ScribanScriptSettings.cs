/*
 * Serializable settings hold the script text and an optional lexer mode, in render and typed
 * evaluation variants; the evaluation variant adds the fallback value.
 */
using System;
using Scriban.Parsing;

namespace evdaro.Scripting.Scriban;

[Serializable]
public abstract class ScribanScriptSettings
{
    public ScribanScriptSettings()
    {
    }

    public ScribanScriptSettings(string script)
    {
        Script = script;
    }
    
    public string Script { get; set; }
    /// <summary>
    /// Null leaves the choice to ScribanScriptBase, which falls back to ScriptMode.Default.
    /// </summary>
    public ScriptMode? ScriptMode { get; set; }
}

[Serializable]
public class ScribanRenderScriptSettings : ScribanScriptSettings
{
    public ScribanRenderScriptSettings()
    {
    }

    public ScribanRenderScriptSettings(string script) : base(script)
    {
    }
}

[Serializable]
public class ScribanEvaluationScriptSettings<T> : ScribanScriptSettings
{
    public ScribanEvaluationScriptSettings()
    {
    }

    public ScribanEvaluationScriptSettings(string script) : base(script)
    {
    }
    public T DefaultValue { get; set; }
}
