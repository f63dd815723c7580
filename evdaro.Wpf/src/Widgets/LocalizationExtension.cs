using System.Reflection;
using System.Resources;
using System.Windows.Markup;

namespace evdaro.Wpf;

/// <summary>
/// XAML: {widgets:Localization Strings.Key} gives the text of Key in the resources class
/// Strings; {widgets:Localization Namespace.Strings, Name} gives the same for Name, or, when
/// Name is an enum of that assembly, the list of its values' texts (keys "Name_Value") in the
/// enum's order, so that a list's SelectedIndex is the enum value.
/// </summary>
public class LocalizationExtension : MarkupExtension
{
	private readonly string _resourceType;
	private readonly string _key;

	public LocalizationExtension(string resourceAndKey)
	{
		var dot = resourceAndKey.LastIndexOf('.');
		_resourceType = resourceAndKey.Substring(0, dot);
		_key = resourceAndKey.Substring(dot + 1);
	}

	public LocalizationExtension(string resourceType, string key)
	{
		_resourceType = resourceType;
		_key = key;
	}

	public override object ProvideValue(IServiceProvider serviceProvider)
	{
		var type = FindType(_resourceType);
		var resources = (ResourceManager)type.GetProperty("ResourceManager", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

		var enumType = type.Assembly.GetTypes().FirstOrDefault(t => t.IsEnum && t.Name == _key);
		if (enumType != null)
		{
			return Enum.GetValues(enumType).Cast<object>()
				.Select(v => resources.GetString($"{enumType.Name}_{v}") ?? v.ToString())
				.ToList();
		}

		return resources.GetString(_key) ?? _key;
	}

	/// <summary>
	/// By full name, or by bare name in the program's assembly first, and in each assembly under
	/// its own name first: "Strings" is PelvaNorExchange.Localization.Strings, not the program's
	/// evdaro.Licensing.Localization.Strings.
	/// </summary>
	internal static Type FindType(string name)
	{
		var program = System.Windows.Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly();
		var assemblies = AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == program ? 0 : 1);

		return assemblies.Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
			?? assemblies.SelectMany(a => a.GetTypes().Where(t => t.Name == name)
				.OrderBy(t => t.Namespace?.StartsWith(a.GetName().Name + ".") == true ? 0 : 1)).FirstOrDefault()
			?? throw new TypeLoadException($"Type '{name}' not found.");
	}
}
