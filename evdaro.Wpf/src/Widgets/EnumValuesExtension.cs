using System.ComponentModel;
using System.Reflection;
using System.Windows.Markup;

namespace evdaro.Wpf;

/// <summary>
/// XAML: {widgets:EnumValues Namespace:Type, Property} gives one <see cref="EnumValue"/> for each
/// value of the enum type of Type.Property.
/// </summary>
public class EnumValuesExtension : MarkupExtension
{
	private readonly string _type;
	private readonly string _property;

	public EnumValuesExtension(string type, string property)
	{
		_type = type;
		_property = property;
	}

	public override object ProvideValue(IServiceProvider serviceProvider)
	{
		var type = LocalizationExtension.FindType(_type.Replace(':', '.'));
		var propertyType = type.GetProperty(_property)?.PropertyType
			?? throw new MissingMemberException(type.FullName, _property);
		var enumType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;

		return Enum.GetValues(enumType).Cast<object>().Select(v => new EnumValue(v)).ToList();
	}
}

/// <summary>
/// An enum value with its name as Label, and its [Description] (else its name) as ToolTip.
/// </summary>
public class EnumValue
{
	public object Value { get; }
	public string Label { get; }
	public string ToolTip { get; }

	public EnumValue(object value)
	{
		Value = value;
		Label = value.ToString();
		ToolTip = value.GetType().GetField(Label)?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? Label;
	}
}
