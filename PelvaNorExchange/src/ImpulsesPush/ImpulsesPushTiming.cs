/*
 * The runtime state of one timing port. It builds a mapping view model for each saved mapping and
 * creates and connects the port from its timing settings. It then routes each received impulse or
 * passing to every mapping that matches it. Settings.Mappings and Mappings are kept in step, as
 * are the parent's settings list and its Timings list. This lets add and remove change both the
 * running state and what the config saves.
 */
using System.Collections.ObjectModel;
using System.Windows;
using evdaro.Communication;
using evdaro.Communication.Timing;
using evdaro.Extensions;
using evdaro.Wpf;

namespace PelvaNorExchange.ImpulsesPush;

public class ImpulsesPushTiming : NotifyPropertyChanged
{
    internal readonly ImpulsesPush _impulsesPush;
    private readonly App _app;

    public ImpulsesPushTimingSettings Settings { get; set; }
    private ITiming timingPort;

    public ITiming TimingPort
    {
        get => timingPort;
        set
        {
            timingPort = value;
            OnPropertyChanged(nameof(TimingPort));
        }
    }

    public ObservableCollection<ImpulsesPushMapping> Mappings { get; set; } = new();

    public ImpulsesPushTiming(ImpulsesPush impulsesPush, ImpulsesPushTimingSettings settings)
    {
        _app = Application.Current as App;
        _impulsesPush = impulsesPush;
        this.Settings = settings;

        foreach (var vMapping in this.Settings.Mappings)
        {
            var vMappingUi = new ImpulsesPushMapping(this, vMapping);
            this.Mappings.Add(vMappingUi);
        }

        // The port is created from the saved timing settings and the app's registered timing
        // types, and both handlers are attached before Connect so events raised on connecting
        // reach them.
        TimingPort = ITiming.Create(settings.TimingSettings, _app.RegisteredTimingTypes);
        TimingPort.ImpulseReceived += TimingPort_ImpulseReceived;
        TimingPort.PassingReceived += TimingPort_PassingReceived;
        TimingPort.Connect();
    }

    /// <summary>
    /// The new settings go into the saved list as well as the view list, so the mapping is kept
    /// when the config is saved.
    /// </summary>
    internal void AddMapping()
    {
        var vMappingSettings = new ImpulsesPushMappingSettings();
        Settings.Mappings.Add(vMappingSettings);

        var vMapping = new ImpulsesPushMapping(this, vMappingSettings);
        Mappings.Add(vMapping);
    }

    private void TimingPort_PassingReceived(object sender, PassingEventArgs e)
    {
        _app!.Log.Log(Localization.Strings.ImpulseLog.Format(e.Channel, e.Bib, e.Timestamp));

        // A passing carries no tag and no port number, and unlike an impulse it is not forwarded
        // to the command bindings.
        var vImpulse = new Impulse()
        {
            Bib = e.BibInteger,
            Time = e.Timestamp,
            Channel = e.Channel,
            Tag = null
        };

        // Each mapping gets its own copy, as its bib override and demo-mode offset change the impulse.
        foreach (var impulsesPushMapping in this.Mappings.Where(m => m.Matches(vImpulse)))
        {
            impulsesPushMapping.OnImpulse(new Impulse()
                { PortNr = vImpulse.PortNr, Bib = vImpulse.Bib, Time = vImpulse.Time, Channel = vImpulse.Channel, Tag = vImpulse.Tag });
        }
    }

    private async void TimingPort_ImpulseReceived(
        object sender,
        ImpulseEventArgs e)
    {
        _app!.Log.Log(Localization.Strings.ImpulseLog.Format(e.Channel, e.Bib, e.Timestamp)
                      + (e.Tag != null ? $" ({e.Tag})" : ""));

        // PortNr is the 1-based position of the raising port among the parent's timings: the
        // second timing gives 2, and a sender that is not found gives null.
        var vImpulsesPushTiming = _impulsesPush.Timings.FirstOrDefault(r => r.TimingPort == sender);
        int? vPortNr = vImpulsesPushTiming == null
            ? null
            : _impulsesPush.Timings.IndexOf(vImpulsesPushTiming) + 1;

        // Released edges are still logged above but produce no impulse, no push and no command.
        if (e.FlankeIsReleased)
        {
            return;
        }

        var vImpulse = new Impulse()
        {
            PortNr = vPortNr,
            Bib = e.BibInteger,
            Time = e.Timestamp,
            Channel = e.Channel,
            Tag = e.Tag
        };

        // Each mapping gets its own copy, as its bib override and demo-mode offset change the impulse.
        foreach (var impulsesPushMapping in this.Mappings.Where(m => m.Matches(vImpulse)))
        {
            // The task from OnImpulse is not awaited, so the loop does not wait for one mapping's
            // push before it starts the next.
            impulsesPushMapping.OnImpulse(new Impulse()
                { PortNr = vImpulse.PortNr, Bib = vImpulse.Bib, Time = vImpulse.Time, Channel = vImpulse.Channel, Tag = vImpulse.Tag });
        }

        // The original impulse is used here, so a mapping's bib override does not change what the
        // command bindings receive.
        _app.CommandBindings.OnTimingChannel(vImpulse.Channel, vImpulse.PortNr, false);
    }

    /// <summary>
    /// Removing the timing from both lists before disconnecting drops it from the view and from the
    /// saved config.
    /// </summary>
    public void Remove()
    {
        _impulsesPush.Settings.Timings.Remove(Settings);
        _impulsesPush.Timings.Remove(this);

        TimingPort.Disconnect(false);
    }
}
