/*
 * Holds editable account settings for a settings page. The constructor loads customer id,
 * password, API key and refresh wait time from the API server settings, and FillSettings writes
 * those four back; the other properties are not copied either way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using evdaro.Wpf;

namespace PelvaNorExchange.Models;

public class SettingsPageModel : NotifyPropertyChanged
{
    private readonly App _app;
    private bool _usePelvaNorOnline = true;

    public bool UsePelvaNorOnline
    {
        get => _usePelvaNorOnline;
        set
        {
            _usePelvaNorOnline = value;
            OnPropertyChanged(nameof(UsePelvaNorOnline));
        }
    }

    public TimeSpan WaitTime { get; set; } = TimeSpan.FromSeconds(1);
    public bool PelvaNorCustomerIdEnabled { get; set; }
    public string PelvaNorCustomerId { get; set; }
    /// <summary>
    /// PasswordPropertyText marks these for masked display in property grids and similar editors.
    /// </summary>
    [PasswordPropertyText(true)]
    public string PelvaNorPassword { get; set; }
    [PasswordPropertyText(true)]
    public string PelvaNorApiKey { get; set; }
    private int? _pelvaNorLinkedAccountId;

    public SettingsPageModel(App app)
    {
        _app = app;
        // The customer id is editable for any license state except Licensed; a null state counts
        // as the enum's zero value.
        PelvaNorCustomerIdEnabled = app.License.State.GetValueOrDefault() != LicenseStatus.Licensed;
        PelvaNorCustomerId = app.ApiServer.Settings.Username;
        PelvaNorPassword = app.ApiServer.Settings.Password;
        PelvaNorApiKey = app.ApiServer.Settings.ApiKey;
        WaitTime = app.ApiServer.Settings.WaitTimeBeforeRefresh;
    }

    public void FillSettings()
    {
        _app.ApiServer.Settings.Username = PelvaNorCustomerId;
        _app.ApiServer.Settings.Password = PelvaNorPassword;
        _app.ApiServer.Settings.ApiKey = PelvaNorApiKey;
        _app.ApiServer.Settings.WaitTimeBeforeRefresh = WaitTime;
    }

}
