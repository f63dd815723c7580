namespace evdaro.Themes;

/// <summary>
/// The themes whose resources <see cref="ThemeResources"/> holds.
/// </summary>
public enum Theme
{
	Castlight,
}
