/*
 * Connects a local web server, a remote push channel and the timing server's event API, and turns
 * incoming participant and passing notices into enriched records for the display, sending and
 * trigger components. Web server events and OnPassingReceived only queue work and signal a wait
 * handle. Three background loops drain that work: one for participants, one for passings, and one
 * that polls HTTP lists on their intervals. Before each server query, the field list is rebuilt
 * from what the components' templates use. The Refresh methods reload events, contests, lists,
 * certificates, timing points, exporters, webhooks and user info into bindable properties that
 * raise change notifications.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using evdaro.Competition;
using evdaro.Extensions;
using evdaro.Logging;
using evdaro.PelvaNor.WebServer;
using evdaro.PelvaNor.WebServer.Event;
using evdaro.Wpf;
using Polly.Retry;
using PelvaNorExchange.BulkSending;
using PelvaNorExchange.Displayboards;
using PelvaNorExchange.ListsExporter;
using PelvaNorExchange.Models;
using PelvaNorExchange.Templates;
using PelvaNorExchange.Templates.PelvaNorLists;
using PelvaNorExchange.Templates.Variables;
using PelvaNorExchange.TriggeredActions;
using ContestModel = evdaro.PelvaNor.WebServer.Event.ContestModel;
using EventModel = evdaro.PelvaNor.WebServer.Event.EventModel;
using FieldModel = evdaro.PelvaNor.WebServer.Event.FieldModel;
using PelvaNorList = PelvaNorExchange.Models.PelvaNorList;
using Time = evdaro.Competition.Time;
using TimingPointModel = evdaro.PelvaNor.WebServer.Event.TimingPointModel;
using UserInfoModel = evdaro.PelvaNor.WebServer.Event.UserInfoModel;

namespace PelvaNorExchange.Communication;

public class PelvaNor: evdaro.PelvaNor.WebServer.PelvaNorClient
{
    /// <summary>
    /// Set once in the constructor from Application.Current and used for config, logging and the
    /// API server in every method below.
    /// </summary>
    private App                                                 _app;
    private static                                         System.Globalization.CultureInfo ciUs = new System.Globalization.CultureInfo("en-US");
    private AsyncRetryPolicy<HttpResponseMessage> _authorisationEnsuringPolicy;
    /// <summary>
    /// Holds the converter settings object from the application helper, the same one handed to the
    /// base constructor. Its wait times pace the worker loops and raw data reloads.
    /// </summary>
    public PelvaNorSettings Settings { get; set; }
    
    public ExporterReceiver ExporterReceiver { get; }
    /// <summary>
    /// Setting a non-null event also writes its Id into the converter config. Setting null clears
    /// the selection but keeps the stored EventId, so a failed match in RefreshEventsAsync does not
    /// erase the configured event.
    /// </summary>
    public Models.PelvaNorEvent?             SelectedEvent
    {
        get => _selectedEvent;
        set
        {
            _selectedEvent                                  = value;
            _app.AppHelper.Config.Value.Converter.EventId              = value?.Id ?? _app.AppHelper.Config.Value.Converter.EventId;
            OnPropertyChanged(nameof(SelectedEvent));
        }
    }
    public Webserver      Webserver      { get; set; }

    public BulkSender BulkSender
    {
        get; private set;
    }

    public Displayboards.Displayboards Displayboards
    {
        get; private set;
    }

    public ListsExporter.ListsExporter ResultBooks
    {
        get; private set;
    }
    public PhotofinishSync.PhotofinishSync PhotofinishSync{ get; }
    
    public ImpulsesPush.ImpulsesPush ImpulsesPush { get; }
    
    public Triggers Triggers { get; }

    public Templates.JintScript JintScript { get; set; }
    
    /// <summary>
    /// Components are built in a fixed order. The script and web server exist before the handlers
    /// are attached, and every subcomponent is created before the worker threads start, because
    /// those threads call Displayboards, BulkSender and Triggers directly.
    /// </summary>
    public PelvaNor()
        : base(((App)Application.Current).AppHelper.Settings.Value.Converter, ((App)Application.Current).AppHelper.Config.Value.Converter) 
    {
        _app               = Application.Current as App;
        Settings           = _app.AppHelper.Settings.Value.Converter;
        JintScript         = new JintScript(_app.AppHelper.Config.Value.Converter.JintScript);
        Webserver          = new Webserver(_app.AppHelper.Config.Value.Webserver);
        Webserver.Start();
        ExporterReceiver = new ExporterReceiver(this);
        ExporterReceiver.Connect();
        
        // The push connection is opened with the EventId currently stored in config, which may
        // still be empty on first start.
        RemoteRedirectSignalR                              = new RemoteRedirectSignalR(_app.AppHelper.Config.Value.RemoteRedirect, Webserver);
        RemoteRedirectSignalR.Connect(_app.AppHelper.Config.Value.Converter.EventId);

        Webserver.NewCompetitorReceived                    += Webserver_NewCompetitorReceived;
        Webserver.UpdateCompetitorReceived                 += Webserver_UpdateCompetitorReceived;
        Webserver.NewRawDataReceived                       += Webserver_NewRawDataReceived;

        // Each component receives this instance, which is how they reach the shared client,
        // settings and field lists.
        Displayboards                                      = new Displayboards.Displayboards(this);
        BulkSender                                         = new BulkSender(this);
        ResultBooks                                        = new ListsExporter.ListsExporter(this);
        PhotofinishSync                                    = new PhotofinishSync.PhotofinishSync(this);
        ImpulsesPush                                       = new ImpulsesPush.ImpulsesPush(this);
        Triggers                                           = new Triggers(this);

        // Background threads do not keep the process alive when the application closes. Each runs
        // an endless loop.
        new Thread(OnPassingsThread) { IsBackground = true }.Start();
        new Thread(OnParticipantsThread) { IsBackground = true }.Start();
        new Thread(OnHttpGetThread) { IsBackground = true }.Start();
    }

    /// <summary>
    /// Runs on whatever thread the web server raises the event on. It only queues a NewParticipant
    /// and wakes the participants loop, so the web server is never held up by the server lookup or
    /// triggers.
    /// </summary>
    private void Webserver_NewCompetitorReceived(object? sender, NewCompetitorEventArgs e)
    {
        (Application.Current as App)?.Log.Log($"New participant received on {e.Source} server: Bib {e.Bib}");

        _participantsQueue.Enqueue(new NewParticipant
        {
            Bib                                            = e.Bib,
            Id                                             = e.CompetitorId,
            Lastname                                       = e.Lastname
        });
        // AutoResetEvent releases one waiting thread and then resets, so several Set calls before
        // the loop wakes count as one signal.
        _participantEvent.Set();
    }
    
    /// <summary>
    /// Same as the new-participant handler, but queues an UpdateParticipant so the loop later sends
    /// it to ReceivedParticipantAsync instead of NewParticipantAsync.
    /// </summary>
    private void Webserver_UpdateCompetitorReceived(object? sender, UpdateCompetitorEventArgs e)
    {
        (Application.Current as App)?.Log.Log($"Update participant received on {e.Source} web server: Bib {e.Bib}");

        _participantsQueue.Enqueue(new UpdateParticipant
        {
            Bib                                          = e.Bib,
            Id                                             = e.CompetitorId,
            Lastname                                       = e.Lastname
        });
        _participantEvent.Set();
    }

    /// <summary>
    /// Wakes OnParticipantsThread when a participant is queued.
    /// </summary>
    private AutoResetEvent _participantEvent                     = new(false);
    /// <summary>
    /// Filled by the web server handlers and drained only by OnParticipantsThread. ConcurrentQueue
    /// lets both sides touch it without a lock.
    /// </summary>
    private ConcurrentQueue<Participant> _participantsQueue      = new();


    /// <summary>
    /// Runs as an async void thread body. After its first await the rest runs on thread pool
    /// threads, since a plain Thread has no synchronization context. Errors are logged and the loop
    /// goes on, so one bad participant never stops the queue.
    /// </summary>
    private async void OnParticipantsThread()
    {
        while (true)
        {
            try
            {
                // The timeout wakes the loop even without a signal. Every queued participant is
                // handled on each wake-up, as several signals may have collapsed into one.
                _participantEvent.WaitOne(Settings.WaitTimeQueryPassingsSafe);
                while (_participantsQueue.TryDequeue(out var participant))
                {
                    // Each participant costs one server query, unlike passings, which are fetched
                    // in one batch. A null result means the bib has no record on the server, and
                    // the participant is dropped without any trigger.
                    var item                                     = await GetParticipantWithTemplatesAsync(participant);
                    if (item == null)
                        continue;

                    try
                    {
                        // A participant is either new or updated. The continue goes straight on to
                        // the next queued participant.
                        if (participant is NewParticipant newParticipant)
                        {
                            await Triggers.NewParticipantAsync(item);
                            continue;
                        }

                        if (participant is UpdateParticipant updateParticipant)
                        {
                            await Triggers.ReceivedParticipantAsync(item);
                            continue;
                        }
                    }
                    catch (ThreadAbortException) {break;}
                    catch (Exception e)
                    {
                        // The message names both trigger calls, because either branch above can
                        // throw into this handler.
                        _app.Log.Log(e, $"Error OnParticipantsThread(): Triggers.NewParticipantAsync/ReceivedParticipantAsync(): {e.Message}");
                    }
                }
            }
            catch (ThreadAbortException) { break; }
            catch (Exception e) { _app.Log.Log(e, $"Error OnParticipantsThread(): {e.Message}"); }
        }
    }
    
    /// <summary>
    /// Refreshes the template field list, then asks the server for those fields for one bib, for
    /// example filter "bib=42". Only the first record returned is used. The result keeps the
    /// participant's ReceivedAt.
    /// </summary>
    internal async Task<PelvaNorParticipant?> GetParticipantWithTemplatesAsync(Participant participant)
    {
        RefreshTemplateFieldsInUse();

        var fields                                     = _pelvaNorTemplateFieldsInUse;
        var filter                                     = $"bib={participant.Bib}";

        var dtos                                       = await GetFieldsAsync(fields, filter);
        var dto                                        = dtos.FirstOrDefault();
        if (dto != null)
            return new PelvaNorParticipant(participant, dto.Item, fields) { ReceivedAt = participant.ReceivedAt };
        return null;
    }
    
    /// <summary>
    /// Components load their settings first. RefreshAllAsync then collects template fields from
    /// them, so they have to be loaded by then. The script starts last, once events and lists are
    /// in place.
    /// </summary>
    public async Task InitializeAsync()
    {
        Displayboards.Load();
        BulkSender.Load();
        ResultBooks.InitializeConfig();
        await PhotofinishSync.InitializeConfigAsync();
        ImpulsesPush.InitializeConfig();
        Triggers.Load();

        await RefreshAllAsync();
        JintScript.StartScript();
    }

    /// <summary>
    /// A raw data passing from the web server becomes an ExporterPassing with only the bib, timing
    /// point name and local received time. The other fields come later from the server lookup.
    /// </summary>
    private void Webserver_NewRawDataReceived(object? sender, NewRawDataEventArgs e)
    {
        (Application.Current as App)?.Log.Log($"Passing received on {e.Source} web server: Bib {e.Bib} @ {e.TimingPoint}: {e.Time}");
        
        OnPassingReceived(new ExporterPassing
        {
            ReceivedAt                                     = DateTimeOffset.Now,
            Bib                                            = e.Bib,
            TimingPointName                                = e.TimingPoint
        });
    }

    /// <summary>
    /// Shared entry point for passings from the web server and from other sources in the program.
    /// Adding under the lock keeps it from racing with the snapshot-and-clear in OnPassingsThread.
    /// </summary>
    internal void OnPassingReceived(ExporterPassing exporterPassing)
    {
        lock (_passingsQueue)
        {
            _passingsQueue.Add(exporterPassing);
        }

        // Set after the lock is released, so the woken loop finds the passing already in the list.
        _passingEvent.Set();
    }

    /// <summary>
    /// Wakes OnPassingsThread. The wait timeout also wakes it, and that pass simply finds an empty
    /// list.
    /// </summary>
    private                 AutoResetEvent                      _passingEvent       = new(false);
    /// <summary>
    /// A plain List guarded by locking on itself, unlike the participants queue.
    /// </summary>
    private List<ExporterPassing>        _passingsQueue      = new();

    /// <summary>
    /// Collects all passings that arrived during one wait and enriches them with a single server
    /// query, then hands each passing to displayboards, bulk sending, triggers and the
    /// PassingReceived event, in that order.
    /// </summary>
    private async void OnPassingsThread()
    {
        while (true)
        {
            // The wait lets passings pile up so they can be fetched together, one query per batch
            // instead of one per passing.
            _passingEvent.WaitOne(Settings.WaitTimeQueryPassingsSafe); //Wait to avoid querying singel Passing after another


            List<ExporterPassing> localPassings;
            // Copy and clear under the same lock used by OnPassingReceived. A passing added during
            // this block goes into the next batch and is not lost.
            lock (_passingsQueue)
            {
                localPassings                              = _passingsQueue.ToList();
                _passingsQueue.Clear();
            }
            
            if (localPassings.Any())
            {
                // A null list only happens when the field query itself yields null. Passings whose
                // bib has no record are left out of the list.
                var passings                               = await GetPassingsWithTemplatesAsync(localPassings);
                if (passings != null)
                    foreach (var passing                       in passings)
                    {
                        // Each consumer has its own try block, so a failure in, say, the
                        // displayboards still lets the passing reach bulk sending, triggers and
                        // event subscribers.
                        try
                        {
                            try
                            {
                                Displayboards.AddPassing(passing);
                            }
                            catch (ThreadAbortException) { return; }
                            catch (Exception e)
                            {
                                _app.Log.Log(e, $"Error OnPassingsThread(): Displayboards.AddPassing(): {e.Message}");
                            }

                            try
                            {
                                await BulkSender.SendAsync(passing);
                            }
                            catch (ThreadAbortException) { return; }
                            catch (Exception e)
                            {
                                _app.Log.Log(e, $"Error OnPassingsThread(): BulkSender.SendAsync(): {e.Message}");
                            }

                            try
                            {
                                await Triggers.NewPassingAsync(passing);
                            }
                            catch (ThreadAbortException) { return; }
                            catch (Exception e)
                            {
                                _app.Log.Log(e, $"Error OnPassingsThread(): Triggers.NewPassingAsync(): {e.Message}");
                            }

                            try
                            {
                                // Raised from the worker loop, not on the UI thread, so
                                // subscribers that touch WPF objects must dispatch on their own.
                                PassingReceived?.Invoke(this, new PassingReceivedEventArgs(passing));
                            }
                            catch (ThreadAbortException) { return; }
                            catch (Exception e)
                            {
                                _app.Log.Log(e, $"Error OnPassingsThread(): PassingReceived event: {e.Message}");
                            }
                        }
                        catch (ThreadAbortException) { return; }
                        catch (Exception e)
                        {
                            _app.Log.Log(e, $"Error OnPassingsThread(): {e.Message}");
                        }
                    }
            }
        }
    }
    
    /// <summary>
    /// Raised once for each enriched passing, after displayboards, bulk sending and triggers have
    /// had it.
    /// </summary>
    public event EventHandler<PassingReceivedEventArgs>? PassingReceived;
    
    /// <summary>
    /// Single-passing form of the batch lookup below: filter "bib=N", first record returned,
    /// ReceivedAt carried over.
    /// </summary>
    internal async Task<PelvaNorPassing?> GetPassingWithTemplatesAsync(ExporterPassing exporterPassing)
    {
        RefreshTemplateFieldsInUse();

        var fields                                     = _pelvaNorTemplateFieldsInUse;
        var filter                                     = $"bib={exporterPassing.Bib}";

        var dtos                                       = await GetFieldsAsync(fields, filter);
        var dto                                        = dtos.FirstOrDefault();
        if (dto != null)
            return new PelvaNorPassing(exporterPassing, dto.Item, fields) { ReceivedAt = exporterPassing.ReceivedAt };
        return null;
    }
    
    /// <summary>
    /// Builds one OR filter for the whole batch. A passing whose bib is missing from the reply is
    /// skipped, so the result can hold fewer items than the input.
    /// </summary>
    internal async Task<List<PelvaNorPassing>?> GetPassingsWithTemplatesAsync(List<ExporterPassing> exporterPassings)
    {
        RefreshTemplateFieldsInUse();
        
        var fields                                     = _pelvaNorTemplateFieldsInUse;
        // For passings with bibs 12, 7 and 12 the filter is "bib=12 OR bib=7 OR bib=12". Repeated
        // bibs are left in the filter.
        var filter                                     = string.Join(" OR ", exporterPassings.Select(e => $"bib={e.Bib}")) ?? "";
        
        var dtos = await GetFieldsAsync(fields, filter);
        if (dtos != null)
        {
            var passings                                   = new List<PelvaNorPassing>();
            foreach (var exporterPassing in exporterPassings)
            {
                // Each queued passing is matched to the returned record with the same bib, so a
                // bib passing twice in one batch gives two passings. The passing supplies the
                // timing point and the received time, and the record supplies the field values.
                var dto                                    = dtos.FirstOrDefault(d => d.Bib == exporterPassing.Bib);
                if (dto != null)
                {
                    var passing                                = new PelvaNorPassing(exporterPassing, dto.Item, fields) { ReceivedAt = exporterPassing.ReceivedAt };
                    passings.Add(passing);
                }
            }

            return passings;
        }
        return null;
    }
    
    /// <summary>
    /// Polls the configured list and HTTP sources. Each one is fetched once its own interval has
    /// passed since its UpdatedAt. Errors are logged and polling goes on.
    /// </summary>
    private async void OnHttpGetThread()
    {
        while (true)
        {
            // Taken once per pass, so every source in this pass is checked against the same
            // moment.
            DateTime now       = DateTime.Now;
            
            try
            {
                // The 1 ms sleep keeps the loop from spinning at full CPU between checks.
                Thread.Sleep(1);

                foreach (var pelvaNorList in _app.AppHelper.Config.Value.Converter.GlobalPelvaNorLists)
                {
                    // A list is polled only when both ListName and Name are set.
                    if (pelvaNorList.ListName.IsNotNullOrEmpty() && pelvaNorList.Name.IsNotNullOrEmpty())
                    {
                        // Example: UpdatedAt 10:00:00, IntervalSeconds 30, now 10:00:31 gives 31
                        // >= 30, so GetList is called. At 10:00:29 it is skipped.
                        if (new TimeSpan(now.Ticks - pelvaNorList.UpdatedAt.Ticks).TotalSeconds >= pelvaNorList.IntervalSeconds)
                        {
                            pelvaNorList.GetList();
                        }
                    }
                }
                
                
                foreach (var httpGet in _app.AppHelper.Config.Value.Converter.GlobalHttpRequests)
                {
                    // Requests with an empty Url are skipped, and the rest follow the same
                    // interval rule as the lists above.
                    if (httpGet.Url.IsNotNullOrEmpty())
                    {
                        if (new TimeSpan(now.Ticks - httpGet.UpdatedAt.Ticks).TotalSeconds >= httpGet.IntervalSeconds)
                        {
                            httpGet.GetList();
                        }
                    }
                }
            }
            catch (ThreadAbortException) { break; }
            catch (Exception e) { _app.Log.Log(e, $"Error getting HTTP GET lists"); }
        }
    }
    
    
    /// <summary>
    /// Field names sent with every participant and passing query. The list is replaced, never
    /// changed in place, so a caller that has already taken it keeps a stable copy.
    /// </summary>
    private                  List<string>                 _pelvaNorTemplateFieldsInUse     = new List<string>();
    
    /// <summary>
    /// Rebuilt before each query, so template edits in any component take effect on the next lookup
    /// without a restart.
    /// </summary>
    internal void RefreshTemplateFieldsInUse()
    {
        // "bib" is always requested first. The batch lookup matches returned records to passings
        // by bib.
        var fields                                     = new List<string> { "bib" };
        Displayboards.AddTemplateFields(fields);
        BulkSender.AddHttpFields(fields);
        Triggers.AddFieldsToList(fields);
            
        // The combined list goes through PelvaNorTemplateParser.RemoveEmptyOrDuplicate, since
        // several components can ask for the same field.
        fields                                         = PelvaNorTemplateParser.RemoveEmptyOrDuplicate(fields);
        _pelvaNorTemplateFieldsInUse                    = fields;
    }
    
    
    /// <summary>
    /// True when the username, the password or the configured EventId is empty. Any one missing is
    /// enough.
    /// </summary>
    public bool SettingsError
    {
        get
        {
            return Settings.Username.IsNullOrEmpty() ||
                   Settings.Password.IsNullOrEmpty() ||
                   _app.AppHelper.Config.Value.Converter.EventId.IsNullOrEmpty();
        }
    }
    
    /// <summary>
    /// Runs the refreshes one after another. Events come first because setting SelectedEvent can
    /// update the configured EventId. Each step catches and logs its own errors, so one failing
    /// request does not stop the rest.
    /// </summary>
    public async Task RefreshAllAsync()
    {
        RefreshTemplateFieldsInUse();
        await RefreshEventsAsync();
        await RefreshContestsAsync();
        await RefreshListsAsync();
        await RefreshCertificatesAsync();
        await RefreshAllTimingPointsAsync();
        await RefreshConfigAsync();
        await RefreshUserInfoAsync();
    }

    /// <summary>
    /// Logs in through the events client and stores the user. If the customer number differs from
    /// the API server username from the license, the application is switched to demo mode.
    /// </summary>
    private async Task RefreshUserInfoAsync()
    {
        try
        {
            UserInfoModel userInfo                             = await (await GetEventsClientAsync(false)).GetUserInfoAsync();
            _app.Log.Log($"User {userInfo.Username} is logged in.");
            UserInfo                                        = userInfo;

            // The numeric customer number is compared as a string. A number 1234 matches only the
            // username "1234" exactly.
            if (userInfo.CustomerNumber.ToString() != _app.ApiServer.Settings.Username)
            {
                _app.Log.Log(LogTypes.Error, $"Logged in user {userInfo.CustomerNumber} does not match customer number from license ({_app.ApiServer.Settings.Username}). Demo mode will be activated.");
                await _app.License.ActivateDemoModeAsync();
            }
        }
        catch (Exception e)
        {
            _app.Log.Log(e, "Error loading userinfo from server: " + e.Message);
        }
    }

    private List<PelvaNorTimingPoint>       _pelvaNorTimingPoints                  = new(); 
    /// <summary>
    /// The setters of these bindable lists raise a property change, so UI bindings update when a
    /// refresh replaces the list.
    /// </summary>
    public          List<PelvaNorTimingPoint> PelvaNorTimingPoints
    {
        get                                     => _pelvaNorTimingPoints;
        set                                     { _pelvaNorTimingPoints = value; OnPropertyChanged(nameof(PelvaNorTimingPoints)); }
    }

    private List<PelvaNorEvent> _pelvaNorEvents= new();
    public List<PelvaNorEvent> PelvaNorEvents
    {
        get                                     => _pelvaNorEvents;
        set                                     { _pelvaNorEvents = value; OnPropertyChanged(nameof(PelvaNorEvents)); }
    }

    private List<AccountModel> _pelvaNorLinkedAccounts    = new();

    public List<AccountModel> PelvaNorLinkedAccounts
    {
        get                                     => _pelvaNorLinkedAccounts;
        set                                     { _pelvaNorLinkedAccounts = value; OnPropertyChanged(nameof(PelvaNorLinkedAccounts)); }
    }

    private List<PelvaNorContest> _pelvaNorContests = new();

    public List<PelvaNorContest> PelvaNorContests
    {
        get                                     => _pelvaNorContests;
        set                                     { _pelvaNorContests = value; OnPropertyChanged(nameof(PelvaNorContests)); }
    }

    /// <summary>
    /// Replaces the event list and then reselects the event whose Id equals the configured EventId.
    /// If none matches, SelectedEvent becomes null and the stored id is kept.
    /// </summary>
    internal async Task RefreshEventsAsync()
    {
        try
        {
            var events                             = await (await GetEventsClientAsync(false)).GetEventsAsync();
            PelvaNorEvents                           = events.Select(e => new PelvaNorEvent { Date = e.Date, Id = e.Id, IsCheckedOut = e.IsCheckedOut, Name = e.Name }).ToList();
            
            _app.Log.Log($"Fetched {events.Count} events from server");
            
            SelectedEvent                              = PelvaNorEvents.FirstOrDefault(r => r.Id == _app.AppHelper.Config.Value.Converter.EventId);
        }
        catch (Exception e)
        {
            _app.Log.Log(e, "Error loading events from server: " + e.Message);
        }
    }

    /// <summary>
    /// Not part of RefreshAllAsync. A null reply from the server gives an empty list, and an
    /// exception leaves the previous list as it was.
    /// </summary>
    internal async Task RefreshLinkedAccountsAsync()
    {
        try
        {
            var accounts                           = await evdaro.PelvaNor.WebServer.Events.EventsClient.GetLinkedAccountsAsync(ClientSettings, EventSettings);

            if (accounts == null)
            {
                PelvaNorLinkedAccounts                   = new List<AccountModel>();
                return;
            }
            
            PelvaNorLinkedAccounts                       = accounts;
            _app.Log.Log($"Fetched {PelvaNorLinkedAccounts.Count} linked accounts from server");
        }
        catch (Exception e)
        {
            _app.Log.Log(e, "Error loading linked accounts from server: " + e.Message);
        }
    }

    private PelvaNorEvent? _selectedEvent = null;



    /// <summary>
    /// The list is cleared before the request, so after a failure it stays empty instead of showing
    /// stale points. This goes through the API server's event client, not this instance.
    /// </summary>
    internal async Task RefreshAllTimingPointsAsync()
    {
        PelvaNorTimingPoints                         = new();
        try
        {
            List<TimingPointModel> points= await (await _app.ApiServer.GetEventClientAsync(false)).GetTimingPointsAsync();
            PelvaNorTimingPoints                         = points.Select(t => new PelvaNorTimingPoint{ Name = t.Name }).ToList();
            
            _app.Log.Log($"Fetched {points.Count} timing points from server");
        }
        catch (Exception e)
        {
            _app.Log.Log(e, "Error loading timing points from server: " + e.Message);
        }
    }
    /// <summary>
    /// An "all contests" entry with a null Id is always put at index 0, even when the fetch fails.
    /// Consumers can then treat a null contest id as no filter.
    /// </summary>
    public async Task RefreshContestsAsync()
    {
        var lst                                        = new List<PelvaNorContest>();
        try
        {
            var dtos                                   = await (await _app.ApiServer.GetEventClientAsync(false)).GetContestsAsync();
            lst                                        = dtos.ToList().Select(l => new PelvaNorContest { Id = l.Id, Name = l.Name, NameShort = l.NameShort }).ToList();
            
            _app.Log.Log($"Fetched {lst.Count} contests from server");
        }
        catch (Exception e)
        {
            _app.Log.Log(e, "Error fetching contests from server: " + e.Message);
        }
        lst.Insert(0, new PelvaNorContest { Id = null, Name = Localization.Strings.AllContests, NameShort = Localization.Strings.AllContests});

        PelvaNorContests                             = lst;
    }
    
    /// <summary>
    /// Does nothing without an EventId. Exporters and webhooks are fetched in separate try blocks,
    /// so a failure in one does not block the other.
    /// </summary>
    public async Task RefreshConfigAsync()
    {
        if (EventSettings.EventId.IsNullOrEmpty())
            return;
        
        try
        {
            PelvaNorExporters                            = await (await _app.ApiServer.GetEventClientAsync(false)).GetExportersAndStatusAsync();

            bool exporterForLocalHostIsConfigured          = false;
            // Only exporters that count as local TCP, local HTTP or remote HTTP can deliver
            // passings to this program. Without one, a warning is logged but the refresh goes on.
            if (PelvaNorOwnExporters.Any())
            {
                exporterForLocalHostIsConfigured           = true;
            }

            if (!exporterForLocalHostIsConfigured)
            {
                _app.Log.Log(LogTypes.Warning, 
                    $"No exporter is configured for either HTTP POST to RemoteRedirect or TCP/IP to local RRExchange. " +
                    $"You can ignore this warning if you do not use any passings/raw data within RRExchange at all. " +
                    $"Otherwise check the documentation for how to configure exporters.");
            }
            
            _app.Log.Log($"Fetched {PelvaNorExporters.Count} exporters from server");
        }
        catch (Exception e)
        {
            _app.Log.Log(e, "Error fetching exporters from server: " + e.Message);
        }


        try
        {
            PelvaNorWebhooks                             = await (await _app.ApiServer.GetEventClientAsync(false)).GetWebhooksAsync();
            _app.Log.Log($"Fetched {PelvaNorWebhooks.Count} webhooks from server");
        }
        catch (Exception e)
        {
            _app.Log.Log(e, "Error fetching webhooks from server: " + e.Message);
        }
    }

    /// <summary>
    /// This and the time methods below send one call through the event client and log the outcome.
    /// Exceptions are logged and swallowed, so callers get no sign of failure.
    /// </summary>
    public async Task DeleteAllTimesOnlineAsync(string timingPointName, int? contestId)
    {
        try
        {
            await (await GetEventClientAsync(false)).DeleteAllTimesAsync(timingPointName, contestId);
            _app.Log.Log($"Deleted all raw data in {timingPointName} from server");
        }
        catch (Exception e)
        {
            _app.Log.Log(e, $"Error deleting all raw data in {timingPointName} from server: " + e.Message);
        }
    }

    public async Task DeleteTimeAsync(string timingPointName, PelvaNorRawData rawData)
    {
        try
        {
            await (await GetEventClientAsync(false)).DeleteTimeAsync(timingPointName, rawData.Bib, rawData.Time);
            _app.Log.Log($"Deleted raw data for bib {rawData.Bib} with {rawData.Time} from server");
        }
        catch (Exception e)
        {
            _app.Log.Log(e, $"Error deleting raw data for bib {rawData.Bib} with {rawData.Time} from server:"+e.Message);
        }
    }
    
    /// <summary>
    /// Sends the opposite of the record's current IsValid for its server id. The local rawData
    /// object itself is not changed here.
    /// </summary>
    internal async Task ToggleValidityTimeAsync(PelvaNorRawData rawData)
    {
        try
        {
            await (await GetEventClientAsync(false)).SetTimeValidity(rawData.PelvaNorId, !rawData.IsValid);
            _app.Log.Log($"set validity of raw data for bib {rawData.Bib} with {rawData.Time} to {!rawData.IsValid} from server");
        }
        catch (Exception e)
        {
            _app.Log.Log(e, $"Error deleting raw data for bib {rawData.Bib} with {rawData.Time} from server:"+e.Message);
        }
    }
    
    public async Task AddTimeAsync(string timingPointName, int bib, Time time)
    {
        try
        {
            await (await GetEventClientAsync(false)).AddTimeAsync(timingPointName, bib, time);
            _app.Log.Log($"Added raw data for bib {bib} with {time} to server");
        }
        catch (Exception e)
        {
            _app.Log.Log(e, $"Error adding raw data for bib {bib} with {time} to server: {e.Message}");
        }
    }
    
    public async Task AddMarkerAsync(string timingPointName, Time time)
    {
        try
        {
            await (await GetEventClientAsync(false)).AddMarkerAsync(timingPointName, time);
            _app.Log.Log($"Added marker in {timingPointName} with {time} to server");
        }
        catch (Exception e)
        {
            _app.Log.Log(e, $"Error adding marker in {timingPointName} with {time} to server: {e.Message}");
        }
    }
    
    public async Task AddManualTimeAsync(string timingPointName, int bib, Time time)
    {
        try
        {
            await (await GetEventClientAsync(false)).AddManualTimeAsync(timingPointName, bib, time);
            _app.Log.Log($"Added manual time in {timingPointName} with {time} to server");
        }
        catch (Exception e)
        {
            _app.Log.Log(e, $"Error adding manual time in {timingPointName} with {time} to server: {e.Message}");
        }
    }
    
    /// <summary>
    /// The whole list goes in one call. Success and error messages list every pair as bib=time.
    /// </summary>
    public async Task AddTimesAsync(string timingPointName, List<(int bib, Time time)> times)
    {
        try
        {
            await (await GetEventClientAsync(false)).AddTimesAsync(timingPointName, times);
            _app.Log.Log($"Added raw data for {String.Join(", ", times.Select(t =>$"{t.bib}={t.time}"))} to server");
        }
        catch (Exception e)
        {
            _app.Log.Log(e, $"Error adding raw data for {String.Join(", ", times.Select(t =>$"{t.bib}={t.time}"))} to server: {e.Message})");
        }
    }

    /// <summary>
    /// Can wait the configured refresh delay first, giving the server time to apply a recent
    /// change. After a failed fetch it still returns a holder with an empty list, stamped with the
    /// current time, the timing point, the contest and the configured EventId.
    /// </summary>
    public async Task<PelvaNorRawDataHolder?> GetRawDataFromServerAsync(string timingPointName, int? contestId, bool wait)
    {
        if (wait)
            await Task.Delay(Settings.WaitTimeBeforeRefreshSafe);

        var lst                                        = new List<PelvaNorRawData>();
        try
        {
            var rawData                                    = await (await GetEventClientAsync(false)).GetRawDataAsync(timingPointName, contestId);
            lst                                            = rawData.Select(r => new PelvaNorRawData { PelvaNorId = r.Id, Bib = r.Bib, Time  = r.Time , IsValid = r.IsValid}).ToList();
        }
        catch (Exception e)
        {
            _app.Log.Log(e, "Error fetching raw data from server: "+e.Message);
        }
        
        // Sorted ascending by Time.Value, whatever order the server replied in.
        lst                                            = lst.OrderBy(r => r.Time.Value).ToList();
        
        return new PelvaNorRawDataHolder
        {
            RawData                                      = lst,
            ReceivedAt                                   = DateTime.Now,
            TimingPoint                                  = timingPointName,
            ContestId                                    = contestId,
            EventId                                      = _app.AppHelper.Config.Value.Converter.EventId,
        };
    }
    
    
    
    
    private List<PelvaNorList> _pelvaNorLists = new();

    public List<PelvaNorList> PelvaNorLists
    {
        get                                     => _pelvaNorLists;
        set                                     { _pelvaNorLists = value; OnPropertyChanged(nameof(PelvaNorLists)); }
    }
    /// <summary>
    /// Only the API names are kept. After a failure the property is set to an empty list, so older
    /// entries are dropped.
    /// </summary>
    public async Task RefreshListsAsync()
    {
        var lst                                        = new List<PelvaNorList>();
        try
        {
            var lists                                      = await (await GetEventClientAsync(false)).GetListsAsync();
            lst                                            = lists.Select(l => new PelvaNorList(l.ApiName)).ToList();
            
            _app.Log.Log($"Fetched {lst.Count} list names from server");
        }
        catch (Exception e)
        {
            _app.Log.Log(e, "Error fetching list names from server: " + e.Message);
        }

        PelvaNorLists                                = lst;
    }

    
    private List<CertificateModel> _pelvaNorCertificates;

    public List<CertificateModel> PelvaNorCertificates
    {
        get                                     => _pelvaNorCertificates;
        set                                     { _pelvaNorCertificates = value; OnPropertyChanged(nameof(PelvaNorCertificates)); }
    }
    public RemoteRedirectSignalR RemoteRedirectSignalR { get; }

    private List<ExporterAndStatusModel> _pelvaNorExporters;
    public  List<ExporterAndStatusModel> PelvaNorExporters     { get => _pelvaNorExporters;
        set { _pelvaNorExporters = value;
            OnPropertyChanged(nameof(PelvaNorExporters));
            OnPropertyChanged(nameof(PelvaNorOwnExporters));
        } }

    /// <summary>
    /// Computed on every read from PelvaNorExporters. A null exporter list gives an empty list. For
    /// this reason the PelvaNorExporters setter raises a change for this property as well.
    /// </summary>
    public List<ExporterAndStatusModel> PelvaNorOwnExporters =>
        PelvaNorExporters?.Where(e => e.Exporter.IsLocalTcpExporter || e.Exporter.IsLocalHttpExporter || e.Exporter.IsRemoteHttpExporter)
            .ToList() ?? new();

    public List<WebhookModel> PelvaNorWebhooks { get; set; }

    public int WebServer_PassingsReceived { get; }
    
    public UserInfoModel UserInfo { get; set; }

    /// <summary>
    /// Same pattern as RefreshListsAsync: API names only, and an empty list after a failure.
    /// </summary>
    public async Task RefreshCertificatesAsync()
    {
        var lst                                        = new List<CertificateModel>();
        try
        {
            var certificates                               = await (await GetEventClientAsync(false)).GetCertificatesAsync();
            lst                                            = certificates.Select(l => new CertificateModel(l.ApiName)).ToList();
            
            _app.Log.Log($"Fetched {lst.Count} certificate names from server");
        }
        catch (Exception e)
        {
            _app.Log.Log(e, "Error fetching certificate names from server: " + e.Message);
        }

        PelvaNorCertificates                                = lst;
    }

    /// <summary>
    /// Central field query used by the participant and passing lookups. After an exception it
    /// returns an empty list, so callers see "no records" rather than an error.
    /// </summary>
    public async Task<List<FieldModel>> GetFieldsAsync(IList<string> fields, string? filter = null)
    {
        var response                                   = new List<FieldModel>();
        try
        {
            response                                       = await (await GetEventClientAsync(false)).GetFieldsAsync(fields, filter);
        }
        catch (Exception e)
        {
            _app.Log.Log(e, "Error fetching fields from server: " + e.Message);
        }

        return response;
    }
    
    /// <summary>
    /// Single-field write that reports success as a bool, unlike the batch overload below, which
    /// only logs.
    /// </summary>
    public async Task<bool> SetFieldAsync(int bib, string fieldName, string value)
    {
        try
        {
            await (await GetEventClientAsync(false)).SetFieldAsync(bib, fieldName, value);
            return true;
        }
        catch (Exception e)
        {
            _app.Log.Log(e, $"Error updating field {fieldName} to {value} for {bib} to server: {e.Message}");
            return false;
        }
    }
    /// <summary>
    /// Sends all bib, field and value triples in one call and logs them in the form "bib:
    /// field=value".
    /// </summary>
    public async Task SetFieldAsync(List<(int bib, string fieldName, object value)> values)
    {
        try
        {
            await (await GetEventClientAsync(false)).SetFieldsAsync(values);
            _app.Log.Log($"Updated fields for {String.Join(", ", values.Select(t =>$"{t.bib}: {t.fieldName}={t.value}"))} to server");
        }
        catch (Exception e)
        {
            _app.Log.Log(e, $"Error adding raw data for {String.Join(", ", values.Select(t =>$"{t.bib}: {t.fieldName}={t.value}"))} to server: {e.Message})");
        }
    }

    /// <summary>
    /// Reconnects the API server's push connection to the new EventId, then reloads all server data
    /// for that event.
    /// </summary>
    internal async Task OnEventIdChangedAsync()
    {
        _app.ApiServer.RemoteRedirectSignalR.Reconnect(_app.AppHelper.Config.Value.Converter.EventId);
        await RefreshAllAsync();
    }
}
