using System.Collections.ObjectModel;
using System.Windows;
using evdaro.Wpf;
using PelvaNorExchange.Communication;

namespace PelvaNorExchange.ImpulsesPush;

/// <summary>
/// Owns the live ImpulsesPushTiming objects built from the ImpulsesPush section of the app config.
/// </summary>
public class ImpulsesPush : NotifyPropertyChanged
{
    private readonly App _app;
    public Communication.PelvaNor Converter { get; private set; }
    private ImpulsesPushSettings _settings;

    public ImpulsesPushSettings Settings
    {
        get => _settings;
        set
        {
            _settings = value;
            OnPropertyChanged(nameof(Settings));
        }
    }

    public ObservableCollection<ImpulsesPushTiming> Timings { get; set; } = new();

    public ImpulsesPush(Communication.PelvaNor converter)
    {
        _app = Application.Current as App;
        this.Converter = converter;
    }

    /// <summary>
    /// Disconnects and drops every existing timing first so a reload does not leave duplicate ports
    /// connected to the same device.
    /// </summary>
    public void InitializeConfig()
    {
        // Only the running timings go; their settings stay in the config, which after "Save config
        // as" is the same list that is loaded again below.
        foreach (ImpulsesPushTiming vTiming in Timings)
        {
            vTiming.TimingPort.Disconnect(false);
        }
        Timings.Clear();

        // Settings is replaced before the rebuild, so each new timing reads the reloaded
        // configuration.
        Settings = _app!.AppHelper.Config.Value.ImpulsesPush;

        foreach (var settings in Settings.Timings)
        {
            var vTiming = new ImpulsesPushTiming(this, settings);
            Timings.Add(vTiming);
        }
    }
}
