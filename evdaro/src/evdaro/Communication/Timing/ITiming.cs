using System.Reflection;

namespace evdaro.Communication.Timing;

/// <summary>
/// A timing device: a connection that reports passings and impulses. Each kind of device is a
/// class with a public constructor taking its settings (an ITimingSettings class), which is how
/// Create finds it.
/// </summary>
public interface ITiming : ICommunicationControl
{
	event EventHandler<ImpulseEventArgs> ImpulseReceived;

	event EventHandler<PassingEventArgs> PassingReceived;

	/// <summary>
	/// The timing device classes of the assemblies, in the order the assemblies give them.
	/// </summary>
	static List<Type> GetAllTimingTypes(params Assembly[] assemblies)
	{
		return GetImplementations(typeof(ITiming), assemblies);
	}

	/// <summary>
	/// Builds the device that the settings are for: the first of the types with a public
	/// constructor taking them.
	/// </summary>
	static ITiming Create(ITimingSettings settings, IEnumerable<Type> timingTypes)
	{
		var type = timingTypes.FirstOrDefault(t => t.GetConstructors().Any(c => c.GetParameters() is { Length: 1 } p && p[0].ParameterType.IsInstanceOfType(settings)))
			?? throw new ArgumentException($"No timing type takes {settings.GetType().Name}", nameof(settings));

		return (ITiming)Activator.CreateInstance(type, settings);
	}

	internal static List<Type> GetImplementations(Type contract, Assembly[] assemblies)
	{
		return assemblies.SelectMany(a => a.GetTypes())
			.Where(t => t.IsClass && !t.IsAbstract && t.IsPublic && contract.IsAssignableFrom(t))
			.ToList();
	}
}
