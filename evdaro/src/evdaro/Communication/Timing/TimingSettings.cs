namespace evdaro.Communication.Timing;

public static class TimingSettings
{
	/// <summary>
	/// New settings of a registered timing settings type, with its defaults.
	/// </summary>
	public static ITimingSettings CreateTimingSettings(Type timingSettingsType)
	{
		return (ITimingSettings)Activator.CreateInstance(timingSettingsType);
	}
}
