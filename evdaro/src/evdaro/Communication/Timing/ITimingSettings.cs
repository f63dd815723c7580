using System.Reflection;

namespace evdaro.Communication.Timing;

/// <summary>
/// The settings of one timing device; the settings file keeps them through
/// JsonTimingSettingsConverter.
/// </summary>
public interface ITimingSettings : ICommunicationSettings
{
	/// <summary>
	/// The kind of device, as the user sees it.
	/// </summary>
	string DisplayName { get; }

	/// <summary>
	/// The timing settings classes of the assemblies, in the order the assemblies give them.
	/// </summary>
	static List<Type> GetAllTimingSettingsTypes(params Assembly[] assemblies)
	{
		return ITiming.GetImplementations(typeof(ITimingSettings), assemblies);
	}
}
