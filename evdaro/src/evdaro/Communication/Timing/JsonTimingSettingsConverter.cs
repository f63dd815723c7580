using evdaro.Settings;

namespace evdaro.Communication.Timing;

/// <summary>
/// Keeps timing settings as their own type's properties after a "$type" property holding the
/// type's name, and reads them back as the registered settings type of that name.
/// </summary>
public class JsonTimingSettingsConverter : CustomJsonConverter<ITimingSettings>
{
	public JsonTimingSettingsConverter(List<Type> timingSettingsTypes) : base(timingSettingsTypes.ToArray())
	{
	}
}
