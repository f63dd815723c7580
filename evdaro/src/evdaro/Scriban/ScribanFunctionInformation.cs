using System.Reflection;

namespace evdaro.Scriban;

/// <summary>
/// A function that templates can call, for the function list of the template help.
/// </summary>
public class ScribanFunctionInformation
{
	/// <summary>
	/// The library's name, or null for a function at the top level.
	/// </summary>
	public string Library { get; }

	public MethodInfo Method { get; }

	public ScribanFunctionInformation(string library, MethodInfo method)
	{
		this.Library = library;
		this.Method = method;
	}

	/// <summary>
	/// The call as a template writes it, e.g. "gaz.FormatTime(obj, precision, showLeadingZeros)".
	/// </summary>
	public override string ToString()
	{
		var name = this.Library == null ? this.Method.Name : this.Library + "." + this.Method.Name;
		return $"{name}({string.Join(", ", this.Method.GetParameters().Select(p => p.Name))})";
	}
}
