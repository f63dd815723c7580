/*
 * Holds editable copies of converter and photofinish settings for a configuration page. The
 * constructor reads each value from the app's loaded configuration, and FillSettings writes the
 * same values back, so edits stay local to this model until FillSettings is called. Only
 * UsePelvaNorOnline, PelvaNorEventId and PelvaNorLinkedAccountId raise change notifications; the
 * other properties are plain, so a view will not see later changes to them.
 */
using System;
using evdaro.Wpf;

namespace PelvaNorExchange.Models;

public class ConfigPageModel : NotifyPropertyChanged
{
    private readonly App _app;
    /// <summary>
    /// Defaults to true, but the constructor replaces it with the configured value.
    /// </summary>
    private bool _usePelvaNorOnline = true;
    private string _pelvaNorEventId;
    private int? _pelvaNorLinkedAccountId;

    public bool UsePelvaNorOnline
    {
        get => _usePelvaNorOnline;
        set
        {
            _usePelvaNorOnline = value;
            OnPropertyChanged(nameof(UsePelvaNorOnline));
        }
    }

    /// <summary>
    /// Neither the constructor nor FillSettings touches WaitTime, so it keeps this one-second
    /// default.
    /// </summary>
    public TimeSpan WaitTime { get; set; } = TimeSpan.FromSeconds(1);
    public string PelvaNorServerHost { get; set; }
    public int PelvaNorServerPort { get; set; }

    public string PelvaNorEventId
    {
        get => _pelvaNorEventId;
        set
        {
            _pelvaNorEventId = value;
            OnPropertyChanged(nameof(PelvaNorEventId));
        }
    }
    public int? BibOffset { get; set; }
    public string PhotofinishRankFieldName { get; set; }
    public int? PelvaNorLinkedAccountId
    {
        get => _pelvaNorLinkedAccountId;
        set
        {
            _pelvaNorLinkedAccountId = value;
            OnPropertyChanged(nameof(PelvaNorLinkedAccountId));
        }
    }

    public ConfigPageModel(App app)
    {
        _app = app;
        // Setting the notifying properties here fires their events during construction, before any
        // view can have subscribed.
        PelvaNorEventId = app.AppHelper.Config.Value.Converter.EventId;
        PelvaNorServerHost = app.AppHelper.Config.Value.Converter.LocalWebServerHost;
        PelvaNorServerPort = app.AppHelper.Config.Value.Converter.LocalWebServerPort;
        UsePelvaNorOnline = app.AppHelper.Config.Value.Converter.UsePelvaNorOnline;
        BibOffset = app.AppHelper.Config.Value.Converter.BibOffset;
        PhotofinishRankFieldName = app.AppHelper.Config.Value.PhotofinishSync.PhotofinishRankFieldName;
        PelvaNorLinkedAccountId = app.AppHelper.Config.Value.Converter.LinkedAccountId;
    }

    public void FillSettings()
    {
        _app.AppHelper.Config.Value.Converter.EventId = PelvaNorEventId;
        _app.AppHelper.Config.Value.Converter.LocalWebServerHost = PelvaNorServerHost;
        _app.AppHelper.Config.Value.Converter.LocalWebServerPort = PelvaNorServerPort;
        _app.AppHelper.Config.Value.Converter.UsePelvaNorOnline = UsePelvaNorOnline;
        _app.AppHelper.Config.Value.Converter.BibOffset = BibOffset;
        _app.AppHelper.Config.Value.PhotofinishSync.PhotofinishRankFieldName = PhotofinishRankFieldName;
        _app.AppHelper.Config.Value.Converter.LinkedAccountId = PelvaNorLinkedAccountId;
    }

}
