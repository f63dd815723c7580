using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace evdaro.Wpf;

/// <summary>
/// Shows an enum value by its [DisplayName] (e.g. <see cref="LocalizedEnumDisplayNameAttribute"/>);
/// values without one go by their name.
/// </summary>
public class EnumDisplayTypeConverter : EnumConverter
{
	public EnumDisplayTypeConverter(Type type) : base(type)
	{
	}

	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
	{
		if (destinationType == typeof(string) && value != null && value.GetType() == this.EnumType)
			return DisplayName(this.EnumType.GetField(value.ToString())) ?? value.ToString();

		return base.ConvertTo(context, culture, value, destinationType);
	}

	private static string DisplayName(FieldInfo field)
	{
		return field?.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName;
	}
}
