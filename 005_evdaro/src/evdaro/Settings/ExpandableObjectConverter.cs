using System.ComponentModel;

namespace evdaro.Settings;

/// <summary>
/// Lets a settings object be opened up in a property editor, showing the properties of
/// <typeparamref name="T"/>.
/// </summary>
public class ExpandableObjectConverter<T> : System.ComponentModel.ExpandableObjectConverter
{
	public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
	{
		return TypeDescriptor.GetProperties(typeof(T), attributes);
	}
}
