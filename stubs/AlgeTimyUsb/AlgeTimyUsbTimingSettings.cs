// Stand-in for the USB timing device's library (evdaro.Communication.AlgeTimyUsb), which can't be
// had here: the settings of its timing type, as the timing registries find them.
using evdaro.Wpf;

namespace evdaro.Communication.Timing.Alge;

public class AlgeTimyUsbTimingSettings : NotifyPropertyChanged, ITimingSettings
{
	bool enabled = true;

	public bool Enabled
	{
		get => enabled;
		set
		{
			enabled = value;
			OnPropertyChanged();
		}
	}

	public string DisplayName => "ALGE Timy (USB)";

	public override string ToString()
	{
		return DisplayName;
	}
}
