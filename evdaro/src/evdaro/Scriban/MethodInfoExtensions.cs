using System.Reflection;
using System.Xml.Linq;

namespace evdaro.Scriban;

public static class MethodInfoExtensions
{
	/// <summary>
	/// The method's summary from the documentation file beside its assembly ("name.xml"), or its
	/// signature when there is none.
	/// </summary>
	public static string GetDocumentationSummary(this MethodInfo method)
	{
		var signature = $"{method.DeclaringType?.Name}.{method.Name}({string.Join(", ", method.GetParameters().Select(p => p.ParameterType.Name + " " + p.Name))})";
		var file = Path.ChangeExtension(method.DeclaringType?.Assembly.Location ?? "", ".xml");
		if (!File.Exists(file))
			return signature;

		var memberName = $"M:{method.DeclaringType!.FullName}.{method.Name}";
		var parameters = method.GetParameters();
		if (parameters.Length > 0)
			memberName += "(" + string.Join(",", parameters.Select(p => DocumentationName(p.ParameterType))) + ")";

		var summary = XDocument.Load(file).Descendants("member")
			.FirstOrDefault(m => (string)m.Attribute("name") == memberName)?
			.Element("summary")?.Value;

		return summary == null ? signature : signature + Environment.NewLine + string.Join(" ", summary.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
	}

	/// <summary>
	/// A type as documentation files write it, e.g. "System.Nullable{System.TimeSpan}".
	/// </summary>
	private static string DocumentationName(Type type)
	{
		if (!type.IsGenericType)
			return type.FullName?.Replace('+', '.') ?? type.Name;

		var name = type.GetGenericTypeDefinition().FullName!;
		name = name.Substring(0, name.IndexOf('`'));
		return name + "{" + string.Join(",", type.GetGenericArguments().Select(DocumentationName)) + "}";
	}
}
