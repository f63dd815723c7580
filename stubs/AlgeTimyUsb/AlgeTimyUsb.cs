// Stand-in for the USB timing device's library (evdaro.Communication.AlgeTimyUsb), which can't be
// had here: its timing type, which finds no device on USB, and the assembly resolver that App.cs
// hooks up, which has no assembly to give.
using System.Reflection;
using evdaro.Communication.Timing.Alge;
using evdaro.Logging;

namespace evdaro.Communication.AlgeTimyUsb;

public class AlgeTimyUsb : Timing.Timing
{
	readonly AlgeTimyUsbTimingSettings settings;

	public AlgeTimyUsb(AlgeTimyUsbTimingSettings settings)
	{
		this.settings = settings;
	}

	public override string InfoString => this.settings.DisplayName;

	/// <summary>
	/// Looks for the device and finds none: it says so in the log, and no passing or impulse
	/// ever comes.
	/// </summary>
	public override void Connect()
	{
		Logging.Logging.Default?.Log(LogTypes.Warning, this.InfoString + ": no device found on USB");
	}

	public override void Disconnect(bool isReconnect = false)
	{
	}

	public override object GetSettings()
	{
		return this.settings;
	}

	/// <summary>
	/// The library would give the runtime the device driver's assemblies; the stand-in has none.
	/// </summary>
	public static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
	{
		return null;
	}
}
