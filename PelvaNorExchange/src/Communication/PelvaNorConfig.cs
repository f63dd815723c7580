/*
 * Serializable event connection settings shown in an expandable property editor. They cover which
 * event and linked account to use, online mode versus a local web server host and port, and the
 * global variables, lists, HTTP requests and Jint script settings.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using evdaro.PelvaNor.WebServer.Event;
using evdaro.Scripting.Jint;
using evdaro.Settings;
using evdaro.Wpf;
using evdaro.Extensions;
using PelvaNorExchange.Templates.PelvaNorLists;
using PelvaNorExchange.Templates.Variables;


namespace PelvaNorExchange.Communication;

[Serializable]
[TypeConverter(typeof(evdaro.Settings.ExpandableObjectConverter<PelvaNorConfig>))]
public class PelvaNorConfig : NotifyPropertyChanged, IPelvaNorEventSettings
{
    private string? _eventId;
    private int? _linkedAccountId;
    public string? LocalWebServerHost { get; set; }

    public string? EventId
    {
        get => _eventId;
        set
        {
            // Null or empty values are ignored, so once set, the event id cannot be cleared
            // through this setter, and no notification is raised in that case.
            if (value.IsNullOrEmpty())
                return;
            _eventId = value;
            OnPropertyChanged(nameof(EventId));
        }
    }

    public int? BibOffset { get; set; }

    public int? LinkedAccountId
    {
        get => _linkedAccountId;
        set
        {
            _linkedAccountId = value;
            OnPropertyChanged(nameof(LinkedAccountId));
        }
    }

    public bool UsePelvaNorOnline { get; set; } = true;
    public int LocalWebServerPort { get; set; } = 80;
    public ObservableCollection<GlobalVariable> GlobalVariables { get; set; } = new();
    public ObservableCollection<PelvaNorList> GlobalPelvaNorLists { get; set; } = new();

    public ObservableCollection<GlobalHttpRequest> GlobalHttpRequests { get; set; } = new();
    public JintScriptSettings JintScript { get; set; } = new();

    /// <summary>
    /// Equality covers only event id, online flag, local host and linked account; port, bib offset,
    /// global collections and script settings are not compared.
    /// </summary>
    public bool Equals(IPelvaNorEventSettings? other)
    {
        return EventId == other.EventId &&
               UsePelvaNorOnline == other.UsePelvaNorOnline &&
               LocalWebServerHost == other.LocalWebServerHost &&
               LinkedAccountId == other.LinkedAccountId;
    }
}
