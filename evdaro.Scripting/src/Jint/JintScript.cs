/*
 * Runs one script text from its settings in a lazily created Jint engine and exposes the run's
 * state as observable properties. The first read of Engine builds and configures the engine:
 * converters, extension methods, a limited set of CLR assemblies and a few global values.
 * StartScript stops the previous run, recompiles, evaluates and then fires OnStart; hosts then
 * call script functions by name through CallFunction, and StopScript ends the script's timers and
 * fires OnStop. Evaluation, function calls, SetValue, stopping and Reset all lock on the engine
 * object, the same lock script timers take. Reset disposes the engine so the next access builds a
 * fresh one.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using evdaro.Communication.Display.Alge;
using evdaro.Competition;
using evdaro.Extensions;
using evdaro.Scripting.Jint.Converter;
using evdaro.Scripting.Jint.Extensions;
using evdaro.Scripting.Jint.Functions;
using evdaro.Logging;
using Jint;
using Jint.Native;
using Jint.Native.Function;
using Jint.Runtime.Interop;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace evdaro.Scripting.Jint;

public partial class JintScript : ObservableObject
{
    /// <summary>
    /// Null until Engine is first read, and null again after Reset.
    /// </summary>
    private Engine? _engine;
    /// <summary>
    /// Filled by InitializeEngine and read by CompileScript.
    /// </summary>
    private ScriptParsingOptions _parsingOptions = null!;

    [ObservableProperty]
    [property: JsonIgnore]
    private bool _isActive;

    private GlobalModel? _globalModel;

    /// <summary>
    /// Holds the parsed script from CompileScript; StartScript passes it by ref to Evaluate.
    /// </summary>
    private Prepared<Acornima.Ast.Script> _preparedScript;

    /// <summary>
    /// Host actions run through InvokeCallback, which logs their exceptions instead of throwing;
    /// OnStart runs after a start and OnStop during a stop, and each runs only while
    /// ParsedSuccessful is true.
    /// </summary>
    public Action? OnStart = null!;
    public Action? OnStop = null!;

    /// <summary>
    /// Time from the start of StartScript, covering the stop of the previous run, compiling,
    /// evaluating and OnStart.
    /// </summary>
    [ObservableProperty]
    [property: JsonIgnore]
    [NotifyPropertyChangedFor(nameof(InitializationDurationString))]
    private TimeSpan? _initializationDuration;

    [ObservableProperty]
    [property: JsonIgnore]
    private bool _parsedSuccessful;

    [ObservableProperty]
    [property: JsonIgnore]
    private Exception _scriptException = null!;

    [ObservableProperty]
    [property: JsonIgnore]
    private string _errorMessage = null!;

    [ObservableProperty]
    [property: JsonIgnore]
    private object? _executionResult;

    public Engine Engine
    {
        get
        {
            // Any read of Engine, including from SetValue or StopScript, creates the engine if it
            // does not exist yet.
            if (_engine is null)
                InitializeEngine();

            return _engine!;
        }
    }

    public JintScriptSettings Settings { get; set; }

    [JsonIgnore]
    public string InitializationDurationString => InitializationDuration?.ToFormattedString(true) ?? "-";

    [JsonIgnore]
    public GlobalModel? GlobalModel
    {
        get => _globalModel;
        // The constructor sets the field directly, so no engine is built then. This setter pushes
        // the value to the engine as "Global" right away and builds the engine first if needed.
        set
        {
            _globalModel = value;
            SetValue("Global", value);
        }
    }

    /// <summary>
    /// A new id for each instance, not taken from the settings.
    /// </summary>
    public Guid ScriptId { get; }

    public JintScript(JintScriptSettings settings, GlobalModel? global = null)
    {
        Settings = settings;
        _globalModel = global;
        ScriptId = Guid.NewGuid();
    }

    /// <summary>
    /// The engine runs in non-strict mode with task interop, so a script's promises can be waited
    /// on. Scripts can't use GetType or reflection, and reading a member that doesn't exist gives
    /// undefined instead of throwing.
    /// </summary>
    private void InitializeEngine()
    {
        Options? options = new Options();

        options.Strict = false;
        options.ExperimentalFeatures = ExperimentalFeature.TaskInterop;
        AddObjectConverters(options);
        AddTypeConverters(options);

        AddExtensionMethods(options);

        var allowedAssemblies = GetAllowedAssemblies();

        // CLR access is granted only when at least one assembly is listed.
        if (allowedAssemblies.Any())
            options = options.AllowClr(allowedAssemblies.ToArray());

        //don't throw on invoking missing members.
        options.Interop.AllowGetType = false;
        options.Interop.AllowSystemReflection = false;
        options.Interop.ThrowOnUnresolvedMember = false;

        _parsingOptions = new ScriptParsingOptions() { Tolerant = false, };

        var engine = new Engine(options);

        // The globals go onto the new engine through its parameter before _engine is assigned.
        // Nothing here reads the Engine getter, which would otherwise start a second
        // initialization.
        SetInititalValues(engine);

        _engine = engine;
    }

    protected virtual void AddTypeConverters(Options options)
    {
        options.SetTypeConverter(engine => new CustomTypeConverter(engine));
    }

    protected virtual void AddObjectConverters(Options options)
    {
        options.AddObjectConverter(new EnumToStringConverter());
    }

    protected virtual void AddExtensionMethods(Options options)
    {
        options.AddExtensionMethods
        (
            typeof(evdaro.Extensions.DateTimeOffsetExtensions),
            typeof(ObjectExtensions),
            typeof(TimeSpanExtensions),
            typeof(StringExtensions),
            typeof(TimeExtensions),
            typeof(DateTimeExtensions),
            typeof(evdaro.Extensions.DateTimeOffsetExtensions)
        );
    }

    /// <summary>
    /// The assemblies whose types scripts may reach through CLR interop; subclasses can widen or
    /// narrow the list.
    /// </summary>
    protected virtual List<Assembly> GetAllowedAssemblies()
    {
        return
        [
            typeof(Uri).Assembly,
            typeof(Task).Assembly,
            typeof(Math).Assembly,
            typeof(JintScript).Assembly,
            typeof(System.Net.Sockets.UdpClient).Assembly,
            typeof(System.Net.Http.HttpClient).Assembly,
            typeof(System.Net.IPEndPoint).Assembly,
        ];
    }

    /// <summary>
    /// Defines the globals scripts see. Script is this instance and Global is the current model.
    /// log, debug, alert and describe map to the methods below. gaz and dline both expose the same
    /// helper type, base exposes the timer helpers, httpGet is a blocking GET, and evdaro resolves
    /// types under that namespace by path.
    /// </summary>
    protected virtual void SetInititalValues(Engine engine)
    {
        engine.SetValue("Script", this);
        engine.SetValue("Global", GlobalModel);

        engine.SetValue("log", new Action<object>(Log));
        engine.SetValue("debug", new Action<object>(Debug));
        engine.SetValue("alert", new Action<object>(Alert));
        engine.SetValue("describe", new Action<object>(Describe));

        engine.SetValue("gaz", typeof(AlgeGazDlineExtensions)); // <-- allow access to extension methods
        engine.SetValue("dline", typeof(AlgeGazDlineExtensions));

        engine.SetValue("base", typeof(BaseFunctions));

        engine.SetValue("httpGet", new Func<string, HttpResponse>(BaseFunctions.HttpGet));

        engine.SetValue("evdaro", new NamespaceReference(engine, "evdaro"));
    }

    public virtual void StartScript()
    {
        var sw = Stopwatch.StartNew();

        if (Engine is null)
            InitializeEngine();

        // Ends the timers from the previous run and fires OnStop if the previous compile had
        // succeeded; false leaves IsActive unchanged.
        StopScript(false);

        CompileScript();

        // On a parse failure StartScript returns here, so IsActive and InitializationDuration keep
        // their old values and the cause is in ErrorMessage.
        if (!ParsedSuccessful)
            return;

        // The engine's lock keeps the script's timers out while it runs.
        lock (Engine)
        {
            try
            {
                var result = Engine!.Evaluate(ref _preparedScript);
                // Blocks until a promise returned by top-level code settles.
                result = result.UnwrapIfPromise(); // <-- wait for promise to resolve

                // A function result is not stored, so ExecutionResult keeps its previous value in
                // that case.
                if (result is not ScriptFunction)
                {
                    ExecutionResult = result.ToObject();
                }
            }
            catch (Exception scriptError)
            {
                // A runtime error sets ParsedSuccessful to false, so OnStart is skipped and
                // CallFunction returns null afterwards; IsActive is still set to true below.
                ExecutionResult = null;
                ParsedSuccessful = false;
                ScriptException = scriptError;
                ErrorMessage = "Error Executing script: " + scriptError.Message;
            }
        }

        OnScriptStarted();

        InitializationDuration = sw.Elapsed;

        IsActive = true;
    }

    public virtual void StopScript(bool isStopped = true)
    {
        // The timers the script started end with it.
        BaseFunctions.JsTimer.Destroy(_engine);

        // Timers end before this lock is taken, because Destroy waits up to a second for a running
        // callback, and that callback needs the same lock to finish.
        lock (Engine)
            OnScriptStopped();

        // StartScript passes false so a restart doesn't clear IsActive.
        if (isStopped)
            IsActive = false;
    }

    public void CompileScript()
    {
        try
        {
            // Engine is evaluated before the arguments, so the engine and _parsingOptions exist by
            // the time the options are built.
            _preparedScript = Engine.PrepareScript(Settings.Script, null, true,    new ScriptPreparationOptions { ParsingOptions = _parsingOptions });

            // An invalid script without an exception leaves ScriptException null and sets a
            // generic message; a thrown parse error keeps the exception and its text.
            if (_preparedScript.IsValid)
            {
                ParsedSuccessful = true;
                ScriptException = null!;
                ErrorMessage = "";
            }
            else
            {
                ParsedSuccessful = false;
                ScriptException = null!;
                ErrorMessage = "Error Parsing script, script is not valid";
            }
        }
        catch (Exception ex)
        {
            ParsedSuccessful = false;
            ScriptException = ex;
            ErrorMessage = "Error Parsing script: " + ex.Message;
        }
    }

    protected virtual void OnScriptStarted()
    { 
        if (!ParsedSuccessful)
            return;

        InvokeCallback(OnStart, "OnStart");
    }

    protected virtual void OnScriptStopped()
    {
        if (!ParsedSuccessful)
            return;

        // The name cache is cleared so the next run looks functions up again among the newly
        // evaluated globals.
        _functions.Clear();

        InvokeCallback(OnStop, "OnStop");
    }

    /// <summary>
    /// Logs one line listing the object's public and non-public instance methods, without property
    /// accessors or other special-name methods, and its public properties. Each method appears as
    /// Name(param:Type):ReturnType, for example Add(x:Int32):Void.
    /// </summary>
    protected virtual void Describe(object obj)
    {
        var type = obj.GetType();

        var methods = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(m => !m.IsSpecialName)
            .Select(m =>
            {
                return $"{m.Name}({string.Join(", ", m.GetParameters()
                    .Select(p => p.Name + ":" +  p.ParameterType.Name))}):{m.ReturnType.Name}";
            });

        var properties = type.GetProperties()
            .Select(p => p.Name + ":" + p.PropertyType.Name);

        var message = $"is {obj.GetType().Name}, with methods = {string.Join(", ", methods)} and properties = {string.Join(", ", properties)} ";

        Log(message);
    }

    /// <summary>
    /// Writes to the console with an HH:mm:ss.ff time, not to the logger; Debug does the same.
    /// </summary>
    protected virtual void Alert(object obj)
    {
        Console.WriteLine($"{DateTime.Now:HH:mm:ss.ff} {obj}");
    }

    protected virtual void Log(object obj)
    {
        // Only the object text is logged, without a timestamp. A null argument
        // logs an empty string.
        Logging.Logging.Default?.Log(obj?.ToString() ?? "");
    }

    protected virtual void Debug(object obj)
    {
        Console.WriteLine($"{DateTime.Now:HH:mm:ss.ff} {obj}");
    }

    /// <summary>
    /// Caches function lookups by name. A null entry records that the name was undefined, so later
    /// calls skip the engine lookup; a name bound to a value that isn't a function is not cached
    /// and returns null each time.
    /// </summary>
    private Dictionary<string, Function?> _functions = new();

    public object? CallFunction(string functionName, params object[]? parameters)
    {
        if (!ParsedSuccessful)
            return null;

        lock (Engine)
        {
            if (!_functions.TryGetValue(functionName, out var function))
            {
                var functionValue = Engine.GetValue(functionName);

                if (functionValue != null && !functionValue.IsUndefined())
                {
                    function = functionValue as Function;

                    if (function == null)
                        return null;

                    _functions[functionName] = function;
                }
                else
                {
                    _functions[functionName] = null;
                }
            }

            if (function is not null)
            {
                try
                {
                    // Each .NET argument is wrapped with JsValue.FromObject before the call.
                    var result = Engine.Call(function, parameters?.Select(p => JsValue.FromObject(Engine, p)).ToArray());
            
                    // Undefined results come back as null. Exceptions are logged and also give
                    // null.
                    if(result != null && result != JsValue.Undefined)
                        return result.ToObject();
                }
                catch (Exception ex)
                {
                    AddLog(ex, "Exception calling function " + functionName + ": " + ex.Message);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Builds the engine if needed, then sets the global under the engine lock.
    /// </summary>
    public void SetValue(string key, object value)
    {
        lock (Engine)
            Engine.SetValue(key, value);
    }

    /// <summary>
    /// The exception object is not used; only the prefixed message is logged, so a failing OnStart
    /// logs "Exception: Callback OnStart: " followed by the exception's message.
    /// </summary>
    internal void AddLog(Exception ex, string message)
    {
        Log("Exception: " + message);
    }

    internal void AddLog(string message)
    {
        Log("Info: " + message);
    }

    public void InvokeCallback(Action? callback, string callbackName)
    {
        if (callback == null)
            return;

        try
        {
            callback.Invoke();
        }
        catch (Exception ex)
        {
            AddLog(ex,"Callback " + callbackName + ": " + ex.Message);
        }
    }

    /// <summary>
    /// The argument's text appears in quotes in the log, for example Callback OnData('5'): followed
    /// by the message.
    /// </summary>
    public void InvokeCallback<T>(Action<T>? callback, string callbackName, T arg)
    {
        if (callback == null)
            return;

        try
        {
            callback.Invoke(arg);
        }
        catch (Exception ex)
        {
            AddLog(ex, $"Callback {callbackName}('{arg}'): {ex.Message}");
        }
    }

    public void InvokeCallback<T, U>(Action<T, U>? callback, string callbackName, T arg1, U arg2)
    {
        if (callback == null)
            return;

        try
        {
            callback.Invoke(arg1, arg2);
        }
        catch (Exception ex)
        {
            AddLog(ex, $"Callback {callbackName}('{arg1}', '{arg2}'): {ex.Message}");
        }
    }

    public void Reset()
    {
        if (_engine == null)
            return;

        // Timers end before the lock for the same reason as in StopScript. Afterwards the next
        // read of Engine builds a new engine with fresh globals.
        BaseFunctions.JsTimer.Destroy(_engine);

        lock (_engine)
        {
            Engine!.Dispose();
            _engine = null;
        }
    }

    public void StartTimer(int delay, int interval, Action action)
    {
        
    }
}
