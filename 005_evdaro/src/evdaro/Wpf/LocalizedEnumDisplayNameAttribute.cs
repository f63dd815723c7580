using System.ComponentModel;
using System.Reflection;
using System.Resources;

namespace evdaro.Wpf;

/// <summary>
/// The display name of an enum value: the text of the resource key in the resources class
/// (a class with a static ResourceManager, e.g. Strings), or the key where it has none.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class LocalizedEnumDisplayNameAttribute : DisplayNameAttribute
{
	private readonly string _resourceKey;
	private readonly Type _resourceType;

	public LocalizedEnumDisplayNameAttribute(string resourceKey, Type resourceType)
	{
		this._resourceKey = resourceKey;
		this._resourceType = resourceType;
	}

	public override string DisplayName
	{
		get
		{
			var resources = this._resourceType.GetProperty("ResourceManager", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null) as ResourceManager;
			return resources?.GetString(this._resourceKey) ?? this._resourceKey;
		}
	}
}
