using System;
using System.Collections.Generic;
using System.ComponentModel;
using evdaro.Wpf;

namespace PelvaNorExchange.Models;

/// <summary>
/// Page model for account credentials. Values are copied from the API settings and written back by
/// FillSettings.
/// </summary>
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
    /// Marked so property grids mask the value.
    /// </summary>
    [PasswordPropertyText(true)]
    public string PelvaNorPassword { get; set; }
    [PasswordPropertyText(true)]
    public string PelvaNorApiKey { get; set; }
    private int? _pelvaNorLinkedAccountId;

    public SettingsPageModel(App app)
    {
        _app = app;
        // The customer id can be edited only when the license state is not Licensed. A missing
        // state counts as not licensed.
        PelvaNorCustomerIdEnabled = app.PelvaNorLicense.State.GetValueOrDefault() != PelvaNorLicenseState.Licensed;
        PelvaNorCustomerId = app.PelvaNorApi.Settings.Username;
        PelvaNorPassword = app.PelvaNorApi.Settings.Password;
        PelvaNorApiKey = app.PelvaNorApi.Settings.ApiKey;
        WaitTime = app.PelvaNorApi.Settings.WaitTimeBeforeRefresh;
    }

    /// <summary>
    /// The enabled flag and the online toggle are not written back. Only the credentials and the
    /// wait time are.
    /// </summary>
    public void FillSettings()
    {
        _app.PelvaNorApi.Settings.Username = PelvaNorCustomerId;
        _app.PelvaNorApi.Settings.Password = PelvaNorPassword;
        _app.PelvaNorApi.Settings.ApiKey = PelvaNorApiKey;
        _app.PelvaNorApi.Settings.WaitTimeBeforeRefresh = WaitTime;
    }

}
