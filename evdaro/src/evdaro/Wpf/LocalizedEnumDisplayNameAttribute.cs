using System.Reflection;
using System.Resources;

namespace evdaro.Wpf;

/// <summary>
/// The display name of an enum value: the text that the resources class (a class with a static
/// ResourceManager, e.g. Strings) holds under "enum type_resource key", e.g.
/// PagePrintSizes_ActualSize, or the key where it has none.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class LocalizedEnumDisplayNameAttribute : Attribute
{
	private readonly string _resourceKey;
	private readonly Type _resourceType;

	public LocalizedEnumDisplayNameAttribute(string resourceKey, Type resourceType)
	{
		this._resourceKey = resourceKey;
		this._resourceType = resourceType;
	}

	public string GetDisplayName(Type enumType)
	{
		var resources = this._resourceType.GetProperty("ResourceManager", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null) as ResourceManager;
		return resources?.GetString(enumType.Name + "_" + this._resourceKey) ?? this._resourceKey;
	}
}
