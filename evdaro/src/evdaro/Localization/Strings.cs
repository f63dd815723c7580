using System.Resources;

namespace evdaro.Localization;

/// <summary>
/// The library's texts (evdaro.Localization.Strings). The library ships no texts here, so a lookup
/// through GetStringOrPlaceholder gives the placeholder.
/// </summary>
public static class Strings
{
	public static ResourceManager ResourceManager { get; } = new ResourceManager("evdaro.Localization.Strings", typeof(Strings).Assembly);
}
