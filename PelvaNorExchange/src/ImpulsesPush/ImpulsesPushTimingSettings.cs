/*
 * The saved settings of one timing port: the device settings used to create the port and the list
 * of channel mappings.
 */
using evdaro.Communication.Timing;
using evdaro.Wpf;

namespace PelvaNorExchange.ImpulsesPush;

[Serializable]
public class ImpulsesPushTimingSettings : NotifyPropertyChanged
{
    public ITimingSettings TimingSettings { get; set; }
    public List<ImpulsesPushMappingSettings> Mappings { get; set; } = new();
}
