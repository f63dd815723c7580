/*
 * Serializable client credentials and polling intervals for the PelvaNor connection, editable in
 * an expandable property editor, with the password and API key hidden from browsing and masked.
 */
using System;
using System.ComponentModel;
using evdaro.PelvaNor.WebServer;
using evdaro.Settings;
using evdaro.Wpf;

namespace PelvaNorExchange.Communication;

[Serializable]
[TypeConverter(typeof(evdaro.Settings.ExpandableObjectConverter<PelvaNorSettings>))]
public class PelvaNorSettings : NotifyPropertyChanged, IPelvaNorClientSettings
{
    private string? _username;

    public TimeSpan WaitTimeBeforeRefresh { get; set; } = TimeSpan.FromSeconds(1);
    /// <summary>
    /// Safe variants never fall below one second: values of at least 1 s pass through, and shorter
    /// ones become exactly 1 s.
    /// </summary>
    public TimeSpan WaitTimeBeforeRefreshSafe => WaitTimeBeforeRefresh.TotalSeconds >= 1 ? WaitTimeBeforeRefresh : TimeSpan.FromSeconds(1);

    public TimeSpan WaitTimeOnline { get; set; } = TimeSpan.FromSeconds(1);
    public TimeSpan WaitTimeOnlineSafe => WaitTimeOnline.TotalSeconds >= 1 ? WaitTimeOnline : TimeSpan.FromSeconds(1);

    public TimeSpan WaitTimeQueryPassings { get; set; } = TimeSpan.FromSeconds(0.2);

    /// <summary>
    /// With the default of 0.2 s, the safe value is therefore 1 s.
    /// </summary>
    public TimeSpan WaitTimeQueryPassingsSafe =>
        WaitTimeQueryPassings.TotalSeconds >= 1 ? WaitTimeQueryPassings : TimeSpan.FromSeconds(1);


    public string? Username
    {
        get => _username;
        set
        {
            _username = value;
            OnPropertyChanged(nameof(Username));
        }
    }

    [PasswordPropertyText(true)]
    [Browsable(false)]
    public string? Password { get; set; }

    [PasswordPropertyText(true)]
    [Browsable(false)]
    public string? ApiKey { get; set; }

    public int? LinkedAccountId { get; set; }

    public bool Equals(IPelvaNorClientSettings? other)
    {
        return IPelvaNorClientSettings.Equals(this, other);
    }
}
