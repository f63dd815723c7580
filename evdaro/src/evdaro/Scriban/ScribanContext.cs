using global::Scriban;
using global::Scriban.Runtime;

namespace evdaro.Scriban;

/// <summary>
/// The values and function libraries that a holder's templates are rendered with. Subclasses
/// register their libraries in AddFunctions; Add and Remove set the values. Names are looked up
/// ignoring case, and functions answer to their C# and their snake_case names.
/// </summary>
public class ScribanContext
{
	private static readonly InvariantCaseStringComparer _keyComparer = new InvariantCaseStringComparer();

	private readonly ScriptObject _functions = new ScriptObject(_keyComparer);
	private readonly ScriptObject _variables = new ScriptObject(_keyComparer);
	private readonly List<ScribanFunctionInformation> _functionInformation = new();

	internal readonly object RenderLock = new object();

	internal TemplateContext TemplateContext { get; }

	/// <summary>
	/// The parent is the object whose templates these are, e.g. a display board.
	/// </summary>
	public ScribanContext(object parent)
	{
		this.TemplateContext = new TemplateContext(_keyComparer)
		{
			EnableRelaxedMemberAccess = true,
			StrictVariables = false,
			MemberRenamer = member => member.Name,
		};

		this.AddFunctions();

		this.TemplateContext.PushGlobal(this._functions);
		// Pushed last, so a value set with Add is found before a library of the same name.
		this.TemplateContext.PushGlobal(this._variables);
	}

	/// <summary>
	/// Registers the function libraries; the base registers none.
	/// </summary>
	protected virtual void AddFunctions()
	{
	}

	/// <summary>
	/// The type's public static methods as functions at the top level.
	/// </summary>
	protected void AddFunction(Type functionsType)
	{
		Import(this._functions, functionsType);
		this.AddInformation(null, functionsType);
	}

	/// <summary>
	/// The type's public static methods as functions under the name, e.g. "gaz.FormatTime".
	/// </summary>
	protected void AddFunction(string name, Type functionsType)
	{
		var library = new ScriptObject(_keyComparer);
		Import(library, functionsType);
		this._functions.SetValue(name, library, true);
		this.AddInformation(name, functionsType);
	}

	private static void Import(ScriptObject scriptObject, Type functionsType)
	{
		scriptObject.Import(functionsType, null, member => member.Name);
		scriptObject.Import(functionsType);
	}

	private void AddInformation(string library, Type functionsType)
	{
		foreach (var method in functionsType.GetMethods(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
		{
			if (!method.IsSpecialName)
				this._functionInformation.Add(new ScribanFunctionInformation(library, method));
		}
	}

	/// <summary>
	/// Sets a value for the templates, replacing one of the same name.
	/// </summary>
	public void Add(string name, object value)
	{
		lock (this.RenderLock)
			this._variables.SetValue(name, value, false);
	}

	public void Remove(string name)
	{
		lock (this.RenderLock)
			this._variables.Remove(name);
	}

	/// <summary>
	/// Parses the script; a template with errors says so in HasErrors.
	/// </summary>
	public ScribanTemplate GetTemplate(string script)
	{
		return new ScribanTemplate(this, Template.Parse(script ?? ""));
	}

	public List<ScribanFunctionInformation> GetFunctionInformation()
	{
		return this._functionInformation.ToList();
	}

	public List<ScribanVariableInformation> GetVariableInformation()
	{
		lock (this.RenderLock)
			return this._variables.Select(v => new ScribanVariableInformation(v.Key, v.Value)).OrderBy(v => v.Name).ToList();
	}
}
