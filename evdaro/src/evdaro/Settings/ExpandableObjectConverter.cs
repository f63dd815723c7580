namespace evdaro.Settings;

/// <summary>
/// Shows a settings object of type T as an expandable entry in a property grid.
/// </summary>
public class ExpandableObjectConverter<T> : System.ComponentModel.ExpandableObjectConverter
{
}
