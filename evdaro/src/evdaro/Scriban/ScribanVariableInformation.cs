namespace evdaro.Scriban;

/// <summary>
/// A value that templates can read, for the value list of the template help.
/// </summary>
public class ScribanVariableInformation
{
	public string Name { get; }

	public object Value { get; }

	public ScribanVariableInformation(string name, object value)
	{
		this.Name = name;
		this.Value = value;
	}

	public override string ToString()
	{
		return $"{this.Name} = {this.Value} ({this.Value?.GetType().Name ?? "null"})";
	}
}
