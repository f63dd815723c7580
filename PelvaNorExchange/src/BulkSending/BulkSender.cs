/*
 * Forwards each passing to every template and, on a background thread started by the constructor,
 * sends the items of each interval template once its interval has passed. Load must run first: it
 * reads the settings from the config, fills Templates from the database and switches every
 * interval off. Templates is shared with the UI thread, so the loop reads and refreshes it through
 * the dispatcher, while the sending itself runs outside the dispatcher.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using evdaro;
using evdaro.Extensions;
using evdaro.Wpf;
using PelvaNorExchange.Communication;
using PelvaNorExchange.Models;

namespace PelvaNorExchange.BulkSending;

public class BulkSender : NotifyPropertyChanged
{
    #region Private Fields

    readonly App app = Application.Current as App;
    readonly Thread thread;

    ObservableCollection<BaseTemplate> _templates = [];

    #endregion

    #region Constructor

    public BulkSender(Communication.PelvaNor converter)
    {
        Converter = converter;
        // Marked as background so the endless loop does not keep the process alive once the
        // application's foreground threads end.
        thread = new Thread(SendLoop) { IsBackground = true };
        thread.Start();
    }

    #endregion

    #region Public Properties

    public Communication.PelvaNor Converter { get; }

    public BulkSenderSettings Settings { get; set; }

    public ObservableCollection<BaseTemplate> Templates
    {
        get => _templates;
        set
        {
            // Assigning the same collection again raises no change notice.
            if (Equals(value, _templates)) return;
            _templates = value;
            OnPropertyChanged(nameof(Templates));
        }
    }

    #endregion

    #region Public Methods

    internal void Load()
    {
        Settings = app.AppHelper.Config.Value.BulkSender;
        // Running the query loads the rows into the context's Local set, which the next line
        // wraps.
        app.DbLoader.GetContext().BulkSendingTemplates.OrderBy(t=>t.Name).ToList();
        Templates = app.DbLoader.GetContext().BulkSendingTemplates.Local.ToObservableCollection();
                   
        Templates.ForEach(t =>
                          {
                              // Intervals are off after every load, so the loop sends nothing
                              // until a template's interval is enabled again.
                              t.IntervalEnabled = false;
                              if (t is HttpPostTemplate post)
                              { 
                                  if (post.Method.IsNullOrEmpty()) post.Method = "POST";
                              }
                          });

        foreach (var template in Templates)
        {
            template.InitializeScribanScripts();
        }
    }

    internal async Task SendAsync(Models.PelvaNorPassing passing)
    {
        // Walks a copy, so templates added or removed meanwhile do not break the loop; each
        // template finishes before the next gets the passing.
        foreach (BaseTemplate template in Templates.ToList())
            await template.OnPassingReceivedAsync(passing);
    }

    async void SendLoop(object a)
    {
        while (true)
        {
            try
            {
                var now = DateTime.Now;
                // The loop thread starts in the constructor, before Load sets Templates, which are
                // empty until then. The templates are listed on the UI thread, where they are
                // added and removed.
                if (Templates != null)
                    foreach (var template in app.Dispatcher.Invoke(() => Templates.Where(t => t.IntervalEnabled && t.Interval.HasValue && t.Interval.Value.TotalSeconds >= 1).ToList()))
                    {
                        // Example: with a 30 s interval and a last send 31 s ago, this passes;
                        // since the loop checks once a second, a send can trail its interval by up
                        // to a second.
                        if (now.Subtract(template._lastTimeSent) >= template.Interval)
                        {
                            // Refresh clears and fills Items, which the view shows, so it runs on
                            // the UI thread, as SendPassingAsync adds its items there.
                            await app.Dispatcher.Invoke(() => template.RefreshAsync());

                            await template.SendAllItems();
                        }
                    }
            }
            catch (ThreadAbortException)
            {
                break;
            }
            catch (Exception e)
            {
                app.Log.Log(e, $"Error BulkSender.SendLoop(): {e.Message}");
            }

            // Also runs after a logged error, so a failure does not spin the loop.
            Thread.Sleep(1000);
        }
    }

    internal void Add(BaseTemplate template)
    {
        // Order is one-based: with three templates present, the new one gets 4.
        template.Order = Templates.Count + 1;
        Templates.Add(template);
        template.Start();
    }

    internal void AddHttpFields(List<string> fields)
    {
        foreach (var template in Templates)
        {
            template.AddTemplateFields(fields);
        }
    }

    #endregion
}
