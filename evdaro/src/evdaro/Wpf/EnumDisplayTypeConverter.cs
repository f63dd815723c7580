using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace evdaro.Wpf;

/// <summary>
/// Shows an enum value by its <see cref="LocalizedEnumDisplayNameAttribute"/>; values without one
/// go by their name.
/// </summary>
public class EnumDisplayTypeConverter : EnumConverter
{
	public EnumDisplayTypeConverter(Type type) : base(type)
	{
	}

	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
	{
		if (destinationType == typeof(string) && value != null && value.GetType() == this.EnumType)
			return this.EnumType.GetField(value.ToString())?.GetCustomAttribute<LocalizedEnumDisplayNameAttribute>()?.GetDisplayName(this.EnumType) ?? value.ToString();

		return base.ConvertTo(context, culture, value, destinationType);
	}
}
