using System.Resources;

namespace evdaro.Extensions;

public static class ResourceExtensions
{
	/// <summary>
	/// The enum value's text, kept under "EnumType_Value" (e.g. Commands_LapUp); the value's name when there is none.
	/// </summary>
	public static string ToLocalizedString(this Enum value, ResourceManager resourceManager)
	{
		return resourceManager.GetStringOrPlaceholder($"{value.GetType().Name}_{value}", value.ToString());
	}

	/// <summary>
	/// The text kept under <paramref name="key"/>; the placeholder (the key itself unless given) when the
	/// resources hold none.
	/// </summary>
	public static string GetStringOrPlaceholder(this ResourceManager resourceManager, string key, string placeholder = null)
	{
		string text;
		try
		{
			text = resourceManager.GetString(key);
		}
		catch (MissingManifestResourceException)
		{
			text = null;
		}

		return string.IsNullOrEmpty(text) ? placeholder ?? key : text;
	}
}
