/*
 * The view model for one channel mapping of a timing port. Matches decides from the Channels
 * setting whether an impulse belongs to this mapping. OnImpulse can replace the impulse's bib from
 * the override queue, lists the impulse and, if auto-push is on, sends it. SendImpulseAsync posts
 * the time to the API server, either as a marker or as a manual time. After a successful send it
 * refetches the raw data for the timing point. The parent timing's ImpulsesPush settings decide
 * auto-push, marker use and duplicate deletion.
 */
using System.Collections.ObjectModel;
using evdaro.Extensions;
using evdaro.Wpf;
using PelvaNorExchange.Models;
using System.Windows;

namespace PelvaNorExchange.ImpulsesPush;

public class ImpulsesPushMapping : NotifyPropertyChanged
{
    private readonly ImpulsesPushTiming _impulsesPushTiming;

    public ImpulsesPushMappingSettings Settings { get; set; }
    public ObservableCollection<Impulse> Impulses { get; set; } = new();

    private PelvaNorRawDataHolder _pelvaNorRawData;
    private readonly App _app;

    public PelvaNorRawDataHolder PelvaNorRawData
    {
        get => _pelvaNorRawData;
        set
        {
            _pelvaNorRawData = value;
            OnPropertyChanged(nameof(PelvaNorRawData));
        }
    }


    public ImpulsesPushMapping(
        ImpulsesPushTiming impulsePushTiming,
        ImpulsesPushMappingSettings settings)
    {
        _app = Application.Current as App;
        _impulsesPushTiming = impulsePushTiming;
        this.Settings = settings;
    }


    /// <summary>
    /// Any failure in the send or the refetch is logged rather than thrown, and WasPushed then
    /// stays false, so the impulse can be pushed again.
    /// </summary>
    internal async Task SendImpulseAsync(Impulse impulse)
    {
        try
        {
            var vTasks = new List<Task>();
            var vTime = impulse.Time;

            if ((Application.Current as App)!.License.IsDemoMode)
            {
                // In the licence's demo mode this adds a random offset of 1 to 10 seconds to the
                // time sent, not to the impulse, so a resend does not add it again; licensed use
                // sends the real time.
                vTime = vTime.AddSeconds(RandomExtensions.Get(1, 10));
            }

            // A bib of zero or less is sent as a timing-point marker only while that option is on;
            // with the option off, it is sent as a manual time like any other bib.
            if (_impulsesPushTiming._impulsesPush.Settings.SendImpulsesWithNoBibAsMarker && impulse.Bib <= 0)
            {
                await _app!.ApiServer.AddMarkerAsync(Settings.PelvaNorTimingPointName, vTime);
            }
            else
            {
                if (_impulsesPushTiming._impulsesPush.Settings.DeleteDuplicatesWhenPushingImpulses)
                {
                    // Relies on PelvaNorRawData having been fetched earlier; the deletions
                    // collected here finish before the new time is added.
                    var vRawData = PelvaNorRawData.RawData
                        .Where(r => r.Bib == impulse.Bib)
                        .ToList();

                    // All deletions are started first and then awaited together, so they run
                    // concurrently.
                    foreach (var pelvaNorRawData in vRawData)
                    {
                        var vDeletion =
                            _app!.ApiServer.DeleteTimeAsync(Settings.PelvaNorTimingPointName,
                                pelvaNorRawData);
                        vTasks.Add(vDeletion);
                    }

                    await Task.WhenAll(vTasks);
                }


                await _app!.ApiServer.AddManualTimeAsync(Settings.PelvaNorTimingPointName, impulse.Bib,
                    vTime);
            }

            // The impulse is marked as pushed only once the server calls have completed without an
            // exception.
            impulse.WasPushed = true;
            await GetRawDataFromServerAndMatch(true);
        }
        catch (Exception e)
        {
            _app!.Log.Log(e, Localization.Strings.ExceptionSendingTimes.Format(e.Message));
        }
    }

    /// <summary>
    /// The fetched data replaces PelvaNorRawData as a whole, using this mapping's timing point and
    /// contest; the wait flag is passed through unchanged.
    /// </summary>
    internal async Task GetRawDataFromServerAndMatch(bool wait) =>
        PelvaNorRawData = await _app!.ApiServer.GetRawDataFromServerAsync(Settings.PelvaNorTimingPointName,
            Settings.PelvaNorContestId, wait);

    public async Task OnImpulse(Impulse impulse)
    {
        if (Settings.NextBibsOverride.IsNotNullOrEmpty())
        {
            // For example, an override of "12 15,20" sets the bib to 12 and leaves "15 20" for the
            // next impulses.
            var bibs = Settings.NextBibsOverride.Split(new[] {' ', ','}, StringSplitOptions.RemoveEmptyEntries);

            if (bibs.Length > 0 && int.TryParse(bibs[0], out var bib))
            {
                impulse.Bib = bib;
            }

            // The first token is used up even when it is not a number: "x 15" leaves the bib
            // unchanged and becomes "15".
            Settings.NextBibsOverride = string.Join(" ", bibs.Skip(1));
            Settings.OnPropertyChanged("");
        }


        // Invoke blocks until the UI thread has added the impulse, so it is already in the bound
        // list before any send starts.
        Application.Current.Dispatcher.Invoke(() => { Impulses.Add(impulse); });

        if (_impulsesPushTiming._impulsesPush.Settings.AutoPushImpulses)
        {
            await SendImpulseAsync(impulse);
        }
    }

    public bool Matches(Impulse impulse)
    {
        // An empty Channels value, like a token containing "*", accepts every impulse.
        if (Settings.Channels.IsNullOrEmpty())
        {
            return true;
        }

        var vSplittedChannels = Settings.Channels.Split(new[] {' ', ','},
            StringSplitOptions.RemoveEmptyEntries);

        foreach (var vSplittedChannel in vSplittedChannels)
        {
            // The token's channel, after any "tag/", must equal the impulse channel, so the token
            // "10" does not match channel "1".
            if (vSplittedChannel.Contains("*") || vSplittedChannel.Substring(vSplittedChannel.IndexOf('/') + 1) == impulse.Channel)
            {
                if (vSplittedChannel.Contains("/"))
                {
                    var vIndexOf = vSplittedChannel.IndexOf("/");

                    // A slash at position 0 (for example "/3") means there is no tag part, so the
                    // channel match is enough; a null impulse tag only matches an empty tag part.
                    if (vIndexOf > 0)
                    {
                        if (vSplittedChannel.Substring(0, vIndexOf) == (impulse.Tag?.ToString() ?? ""))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The settings and the view model are removed from their parallel lists, so the mapping
    /// neither stays on screen nor returns when the config is loaded again.
    /// </summary>
    public void Remove()
    {
        _impulsesPushTiming.Settings.Mappings.Remove(Settings);
        _impulsesPushTiming.Mappings.Remove(this);
    }
}
