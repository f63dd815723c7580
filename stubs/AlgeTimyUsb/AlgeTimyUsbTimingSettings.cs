// Stand-in for the USB timing device's library (evdaro.Communication.AlgeTimyUsb), which can't be
// had here: the settings of its timing type, as the timing registries find them.
namespace evdaro.Communication.Timing.Alge;

public class AlgeTimyUsbTimingSettings : ITimingSettings
{
	public string DisplayName => "ALGE Timy (USB)";
}
