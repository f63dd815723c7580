/*
 * Turns incoming participants and passings into log entries on each configured triggered action,
 * then runs those entries in the background. Each handler copies Items under its lock and then
 * matches entries against the action's triggers. Matches are added to the action's Log on the
 * dispatcher thread under the log's lock. The loop started by the constructor polls every two
 * seconds and executes each entry in the Waiting state. Load must run before the handlers can find
 * any actions, because Items starts out empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using evdaro.Extensions;
using evdaro.Wpf;
using PelvaNorExchange.Communication;

namespace PelvaNorExchange.TriggeredActions;

using PelvaNorExchange.Models;

public class Triggers : NotifyPropertyChanged
{
    public ObservableCollection<TriggeredActionEntity> Items { get; set; } = [];
    public TriggersSettings Settings { get; set; }

    private readonly Communication.PelvaNor converter;
    private App app;
    public Triggers(Communication.PelvaNor converter)
    {
        app = Application.Current as App;
        this.converter = converter;
        // The polling loop starts at construction and runs for the life of the process on a pool
        // thread.
        Task.Run(StartAsync);
    }

    /// <summary>
    /// Adds at most one entry per action, and only when the action has a new competitor trigger.
    /// </summary>
    internal async Task NewParticipantAsync(PelvaNorParticipant participant)
    {
        List<TriggeredActionEntity> items;
        lock (Items)
            items = Items.ToList();

        // A bib of 0 is ignored before any action is checked.
        if (participant.Bib == 0)
            return;

        foreach (var item in items)
        {
            foreach (var trigger in item.Triggers.OfType<NewCompetitorTriggerEntity>())
            {
                // The entry is Waiting when a last name is present and Pending otherwise, so a
                // nameless participant is not run until an update arrives.
                var newItem = new ActionModel
                {
                    IsNewParticipant = true,
                    CompetitorId = participant.CompetitorId,
                    Bib = participant.Bib,
                    Entity = item,
                    State = !participant.Lastname.IsNullOrEmpty() ? ActionStates.Waiting : ActionStates.Pending,
                    Fields = participant
                };
                (Application.Current as App).Dispatcher.Invoke(() =>
                {
                    // The add runs on the dispatcher thread and also under the log's lock, which
                    // the other methods and the loop take while reading.
                    lock (item.Log)
                        item.Log.Add(newItem);
                });
                // Leaves after the first competitor trigger, so several such triggers still give
                // one entry.
                break;
            }
        }
    }

    /// <summary>
    /// An update moves a matching open entry back to Waiting with the new fields, so the polling
    /// loop runs it on its next pass.
    /// </summary>
    internal async Task ReceivedParticipantAsync(PelvaNorParticipant participant)
    {
        List<TriggeredActionEntity> items;
        lock (Items)
            items = Items.ToList();

        foreach (var item in items)
        {
            foreach (var trigger in item.Triggers.OfType<NewCompetitorTriggerEntity>())
            {
                // Only the first open entry for this competitor is refreshed, and that happens
                // once for each competitor trigger on the action. The log is searched under its
                // lock, as entries are added to it from other threads.
                ActionModel? log;
                lock (item.Log)
                    log = item.Log.FirstOrDefault(r => (r.State == ActionStates.Waiting || r.State == ActionStates.Pending || r.State == ActionStates.TriggerConditionsDoNotMatch) && r.CompetitorId == participant.CompetitorId);
                if (log is not null)
                {
                    log.IsNewParticipant = false;
                    log.Fields = participant;
                    log.State = ActionStates.Waiting;
                }
            }
        }
    }

    internal async Task NewPassingAsync(PelvaNorPassing passing)
    {
        List<TriggeredActionEntity> items;
        lock(Items)
            items = Items.ToList();

        foreach (var item in items)
        {
            if (item.SuppressDuplicateBibs)
            {
                // Only this action skips the passing; actions later in the list still get it.
                bool duplicate;
                // Any earlier entry with this bib counts, whatever its state.
                lock (item.Log)
                    duplicate = item.Log.Any(l => l.Bib == passing.Bib);
                if (duplicate)
                {
                    app.Log.Log("Ignoring passing as bib number is a duplicate");
                    continue;
                }
            }
            bool matched = false;
            foreach(var trigger in item.Triggers.OfType<NewRawDataTriggerEntity>())
            {
                // A ContestId of 0 or less matches passings from any contest.
                if (trigger.ContestId > 0 && passing.Get<int>("Contest.ID", 0) != trigger.ContestId)
                    continue;
                if (!trigger.FilterExpression.IsNullOrEmpty())
                {
                    var script = trigger.FilterExpression;
                    // The filter text is evaluated against the passing, and a missing or
                    // unreadable value counts as false.
                    var condition = passing.Get<bool>(script, false);
                    if (!condition)
                        continue;
                }
                // One matching trigger is enough, and the action still gets only one entry however
                // many triggers match.
                matched = true;
            }

            if (!matched)
                continue;

            var logItem = new ActionModel
            {
                Bib = passing.Bib,
                Fields = passing,
                Entity = item,
                State = ActionStates.Waiting,
            };
            (Application.Current as App).Dispatcher.Invoke(() =>
            {
                lock(item.Log) item.Log.Add(logItem);
            });
        }
    }
    /// <summary>
    /// Entries run one after another and are awaited, so a slow action delays all later ones. A
    /// Waiting entry left unchanged by Execute is picked up again two seconds later.
    /// </summary>
    async void StartAsync()
    {
        while (true)
        {
            List<TriggeredActionEntity> items;
            lock (Items)
                items = Items.ToList();

            foreach (var item in items)
            {
                List<ActionModel> waiting;
                // The Waiting entries are copied under the lock so that Execute runs without
                // holding it.
                lock (item.Log)
                    waiting = item.Log.Where(l => l.State == ActionStates.Waiting).ToList();

                foreach (var log in waiting)
                    await log.Execute();
            }

            Thread.Sleep(2000);
        }
    }

    internal void Load()
    {
        Settings = app.AppHelper.Config.Value.Triggers;
        app.DbLoader.GetContext().TriggeredActions.OrderBy(a => a.Order).ThenBy(x => x.Name).ToList();
        // Items is replaced by an observable collection over the context's tracked local set, and
        // the change is announced so bound views pick up the new instance.
        Items = app.DbLoader.GetContext().TriggeredActions.Local.ToObservableCollection();
        OnPropertyChanged(nameof(Items));
    }
    internal void Add(TriggeredActionEntity triggeredActionEntity)
    {
        // With three actions, the new one gets Order 4 and sorts last on the next load.
        triggeredActionEntity.Order = Items.Count + 1;
        Items.Add(triggeredActionEntity);

    }

    /// <summary>
    /// Collects every action's filter expressions, then appends the fixed field names, without
    /// removing duplicates.
    /// </summary>
    internal void AddFieldsToList(List<string> list)
    {
        foreach (var item in Items)
            item.AddFilterExpressions(list);
        list.Add("TriggeredAction");
        // Read by ActionModel (new participants wait for FullName) and by NewPassingAsync.
        list.Add("FullName");
        list.Add("ContestId");
        list.Add("Contest.ID");
    }
}

/// <summary>
/// An empty settings type read from configuration in Load.
/// </summary>
[Serializable]
public class TriggersSettings
{
}
