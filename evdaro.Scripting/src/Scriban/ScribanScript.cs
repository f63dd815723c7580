/*
 * Wraps the Scriban template engine for scripts that either evaluate to a typed value or render to
 * text, and exposes results, errors and timing as observable properties. The base constructor
 * builds a template context with relaxed access, registers the function namespaces and picks the
 * lexer mode. ParseScript compiles the settings' script and records success or parse messages.
 * Each execute method runs the parsed template against that context and stores the result or a
 * fallback. A runtime exception marks the script as unparsed, so later runs return the fallback
 * until the script is parsed again; OnScriptChanged chains the parse and execute steps.
 */
using System;
using System.Diagnostics;
using System.Linq;
using evdaro.Extensions;
using evdaro.Scripting.Scriban.Functions;
using CommunityToolkit.Mvvm.ComponentModel;
using evdaro.Scriban;
using Scriban;
using Scriban.Functions;
using Scriban.Parsing;
using Scriban.Runtime;
using ArrayFunctions = evdaro.Scripting.Scriban.Functions.ArrayFunctions;
using DateTimeFunctions = evdaro.Scripting.Scriban.Functions.DateTimeFunctions;
using MathFunctions = evdaro.Scripting.Scriban.Functions.MathFunctions;
using StringFunctions = evdaro.Scripting.Scriban.Functions.StringFunctions;
using TimeSpanFunctions = evdaro.Scripting.Scriban.Functions.TimeSpanFunctions;

namespace evdaro.Scripting.Scriban;

public abstract partial class ScribanEvaluationScript<T>(ScribanEvaluationScriptSettings<T> settings) : ScribanScriptBase(settings)
{
    /// <summary>
    /// Holds the last evaluated value, or Settings.DefaultValue after a failure or a type mismatch.
    /// </summary>
    [ObservableProperty] private T _executionResult;

    public ScribanEvaluationScriptSettings<T> Settings { get; set; } = settings;

    /// <summary>
    /// Does not parse by itself, so ParseScript must have run first. When the last parse failed, it
    /// returns DefaultValue without touching ExecutionResult, the timing or IsActive.
    /// </summary>
    public T ExecuteScript()
    {
        var stopwatch = Stopwatch.StartNew();
        if (!ParsedSuccessful)
        {
            return Settings.DefaultValue;
        }

        try
        {
            var rawResult = _template.Evaluate(_templateContext);
            // Only a value that is a T is kept. With T as double, a script yielding 1.5 produces a
            // decimal, because float literals parse as decimal, so the result falls back to
            // DefaultValue.
            if (rawResult is T castResult)
            {
                ExecutionResult = castResult;
            }
            else
            {
                ExecutionResult = Settings.DefaultValue;
            }
        }
        catch (Exception e)
        {
            ExecutionResult = Settings.DefaultValue;
            // Clearing the flag makes later ExecuteScript calls return DefaultValue until the
            // script is parsed again.
            ParsedSuccessful = false;
            ScriptException = e;
            ErrorMessage = $"Error Executing script: {e.Message}";
        }

        // Measures from method entry through evaluation; the early return leaves the previous
        // value in place.
        InitializationDuration = stopwatch.Elapsed;
        IsActive = true;
        return ExecutionResult;
    }

    /// <summary>
    /// Reparses unconditionally, so a script marked failed by a runtime error gets another chance.
    /// </summary>
    public override void OnScriptChanged()
    {
        ParseScript();
        ExecuteScript();
    }
}

public abstract partial class ScribanRenderScript : ScribanScriptBase
{
    [ObservableProperty] private string _executionResult;

    public ScribanRenderScriptSettings Settings { get; set; }

    public ScribanRenderScript(ScribanRenderScriptSettings settings) : base(settings)
    {
        Settings = settings;
    }

    public string ExecuteScript()
    {
        var sw = Stopwatch.StartNew();
        // Reparses only when the script text differs from the text last parsed. An unchanged
        // script that failed at run time stays failed and keeps returning null.
        if (_lastScript != Settings.Script)
        {
            ParseScript();
        }

        if (!ParsedSuccessful)
        {
            return null;
        }

        try
        {
            // Render returns the output text of the whole template, using the registered functions
            // and any values stored through SetValue.
            var rawResult = _template.Render(_templateContext);
            ExecutionResult = rawResult;
        }
        catch (Exception e)
        {
            ExecutionResult = null;
            // Blocks further renders of this same text until it is parsed again.
            ParsedSuccessful = false;
            ScriptException = e;
            ErrorMessage = $"Error Executing script: {e.Message}";
        }

        InitializationDuration = sw.Elapsed;
        IsActive = true;
        return ExecutionResult;
    }

    public override void OnScriptChanged()
    {
        ParseScript();
        ExecuteScript();
    }
}

public abstract partial class ScribanScriptBase : ObservableObject
{
    /// <summary>
    /// Elapsed time of the last completed run; it is null until a run finishes, and the string
    /// property then shows "-".
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(InitializationDurationString))]
    private TimeSpan? _initializationDuration;

    public string InitializationDurationString => InitializationDuration?.ToFormattedString(true) ?? "-";

    [ObservableProperty] private bool _parsedSuccessful;
    [ObservableProperty] private bool _isActive;
    [ObservableProperty] private Exception _scriptException;
    [ObservableProperty] private string _errorMessage;
    [ObservableProperty] private string _executionResult;

    /// <summary>
    /// Script text used by the last ParseScript call, whether or not it parsed; ScribanRenderScript
    /// compares against it to skip reparsing.
    /// </summary>
    protected string _lastScript;
    public Guid ScriptId { get; }

    /// <summary>
    /// Set by the constructor from the settings' script mode, so each instance parses in its own mode.
    /// </summary>
    protected LexerOptions _lexerOptions;
    /// <summary>
    /// These static fields are shared by every instance, so all scripts use the same comparer,
    /// renamer and parser options.
    /// </summary>
    private static readonly InvariantCaseStringComparer _keyComparer;
    private static readonly MemberRenamerDelegate _memberRenamer;
    protected TemplateContext _templateContext;
    protected ScriptObject _scriptObject;
    protected static ScriptObject _globalScriptObject;
    private static ParserOptions _parserOptions;
    protected Template _template;
    private ScribanScriptSettings _settings;

    static ScribanScriptBase()
    {
        _keyComparer = new InvariantCaseStringComparer();

        // Keeps the .NET member name unchanged, so a method named ToUpper is exposed as ToUpper
        // rather than in Scriban's default snake_case form.
        _memberRenamer = member => member.Name;

        // Float literals such as 1.5 parse as decimal instead of double, which matters for the
        // type check in the evaluation script.
        _parserOptions = new ParserOptions
        {
            ParseFloatAsDecimal = true,
        };
    }

    public abstract void OnScriptChanged();

    public ScribanScriptBase(ScribanScriptSettings settings)
    {
        _settings = settings;

        ScriptId = Guid.NewGuid();
        // Relaxed member and indexer access make missing members and indexes evaluate to null
        // rather than raise errors. With StrictVariables off, an undefined variable does the same,
        // while function and target access stay strict.
        _templateContext = new TemplateContext(_keyComparer)
        {
            EnableRelaxedMemberAccess = true,
            EnableRelaxedFunctionAccess = false,
            EnableRelaxedIndexerAccess = true,
            EnableRelaxedTargetAccess = false,
            StrictVariables = false,
            MemberRenamer = _memberRenamer,
        };
        _scriptObject = new ScriptObject(_keyComparer);
        // The per-instance object is pushed after the shared one, so it sits on top of the global
        // stack. Its names, including values stored through SetValue, are found before the shared
        // object's.
        AddFunctions(_scriptObject);
        AddGlobalFunctions();
        _templateContext.PushGlobal(_scriptObject);

        _lexerOptions = new LexerOptions
        {
            Mode = settings.ScriptMode ?? global::Scriban.Parsing.ScriptMode.Default
        };
    }

    protected void ParseScript()
    {
        try
        {
            // Reads the script from the settings passed to the constructor; the template replaced
            // here is the one both execute methods run.
            _template = Template.Parse(_settings.Script, parserOptions: _parserOptions, lexerOptions: _lexerOptions);

            // Syntax errors come back as messages on the template rather than as exceptions, and
            // they are joined one per line into ErrorMessage.
            if (_template.HasErrors)
            {
                ParsedSuccessful = false;
                ScriptException = null;
                ErrorMessage = string.Join("\n", _template.Messages.Select(m => m.Message)) ?? "";
            }
            else
            {
                ParsedSuccessful = true;
                ScriptException = null;
                ErrorMessage = "";
            }
        }
        catch (Exception e)
        {
            ParsedSuccessful = false;
            ScriptException = e;
            ErrorMessage = $"Error Parsing script: {e.Message}";
        }

        // Recorded even when parsing fails, so the render script does not retry the same broken
        // text.
        _lastScript = _settings.Script;
    }

    protected virtual void AddGlobalFunctions()
    {
        // The shared object is built on the first call across all instances; every later call
        // returns here.
        if (_globalScriptObject is not null)
        {
            return;
        }

        _globalScriptObject = new ScriptObject(_keyComparer);

        // Registering without a namespace puts the functions straight into the root, so scripts
        // call them without a prefix.
        AddFunction(_globalScriptObject, typeof(BaseFunctions));
        AddFunction(_globalScriptObject, "gaz", typeof(AlgeGazDlineFunctions));
        // The same function type is reachable under two namespaces, so each of its functions can
        // be called with either prefix.
        AddFunction(_globalScriptObject, "dline", typeof(AlgeGazDlineFunctions));
        AddFunction(_globalScriptObject, "mled", typeof(FdsMledFunctions));
        AddFunction(_globalScriptObject, "hl980", typeof(Hl980Functions));
        AddFunction(_globalScriptObject, "microtab", typeof(MicrotabFunctions));
        AddFunction(_globalScriptObject, "micrograph", typeof(MicrotabFunctions));
        AddFunction(_globalScriptObject, "string", typeof(StringFunctions));
        AddFunction(_globalScriptObject, "timespan", typeof(TimeSpanFunctions));
        AddFunction(_globalScriptObject, "datetime", typeof(DateTimeFunctions));
        AddFunction(_globalScriptObject, "math", typeof(MathFunctions));
        AddFunction(_globalScriptObject, "array", typeof(ArrayFunctions));

        //The default functions
        AddFunction(_globalScriptObject, "date", typeof(global::Scriban.Functions.DateTimeFunctions));
        AddFunction(_globalScriptObject, "html", typeof(HtmlFunctions));
        AddFunction(_globalScriptObject, "object", typeof(ObjectFunctions));
        AddFunction(_globalScriptObject, "regex", typeof(RegexFunctions));

        _templateContext.PushGlobal(_globalScriptObject);
    }

    /// <summary>
    /// Virtual, so a derived script can register a different set on its own object.
    /// </summary>
    protected virtual void AddFunctions(ScriptObject scriptObject)
    {
        AddFunction(scriptObject, typeof(BaseFunctions));
        AddFunction(scriptObject, "gaz", typeof(AlgeGazDlineFunctions));
        AddFunction(scriptObject, "dline", typeof(AlgeGazDlineFunctions));
        AddFunction(scriptObject, "mled", typeof(FdsMledFunctions));
        AddFunction(scriptObject, "hl980", typeof(Hl980Functions));
        AddFunction(scriptObject, "microtab", typeof(MicrotabFunctions));
        AddFunction(scriptObject, "micrograph", typeof(MicrotabFunctions));
        AddFunction(scriptObject, "string", typeof(StringFunctions));
        AddFunction(scriptObject, "timespan", typeof(TimeSpanFunctions));
        AddFunction(scriptObject, "datetime", typeof(DateTimeFunctions));
        AddFunction(scriptObject, "math", typeof(MathFunctions));
        AddFunction(scriptObject, "array", typeof(ArrayFunctions));

        //The default functions
        AddFunction(scriptObject, "date", typeof(global::Scriban.Functions.DateTimeFunctions));
        AddFunction(scriptObject, "html", typeof(HtmlFunctions));
        AddFunction(scriptObject, "object", typeof(ObjectFunctions));
        AddFunction(scriptObject, "regex", typeof(RegexFunctions));
    }

    /// <summary>
    /// Imports the type's public static members twice: once under their .NET names through
    /// _memberRenamer and once under Scriban's default snake_case names. A method DoThing is then
    /// callable as both DoThing and do_thing.
    /// </summary>
    protected static void AddFunction(ScriptObject scriptObject, Type functionsType)
    {
        scriptObject.Import(functionsType, null, _memberRenamer);
        scriptObject.Import(functionsType);
    }

    protected static void AddFunction(ScriptObject scriptObject, string ns, Type functionsType)
    {
        var nsObject = new ScriptObject(_keyComparer);
        nsObject.Import(functionsType, null, _memberRenamer);
        nsObject.Import(functionsType);
        // The true flag makes the namespace entry read-only, so a script cannot overwrite math,
        // for example, with its own value.
        scriptObject.SetValue(ns, nsObject, true);
    }

    /// <summary>
    /// Writes to the per-instance object, shadowing any shared function of the same name, and takes
    /// effect on the next execute call without reparsing.
    /// </summary>
    public void SetValue(string key, object value) => _scriptObject[key] = value;
}
