/*
 * Common base for bulk-sending templates. It holds the user-edited settings (filter, check, result
 * and display expressions, timing point and trigger mode) along with the list of sending items,
 * and raises change notifications for the bound properties. Items are sent in bulk through
 * SendAllItems, or one at a time when a passing arrives. In that case OnPassingReceivedAsync
 * applies the trigger, timing-point, filter and one-per-bib rules before handing the passing to
 * the subclass's SendPassingAsync. Subclasses also supply refreshing, cloning and Scriban script
 * setup, while UpdateScriptingContext copies configured global values into the shared
 * ScribanContext.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using evdaro.Extensions;
using evdaro.Wpf;
using PelvaNorExchange.Models;
using PelvaNorExchange.Templates;

namespace PelvaNorExchange.BulkSending;

[Serializable]
public abstract class BaseTemplate : NotifyPropertyChanged, IScriptingContainer
{
    private string _name;
    private string? _filterExpression;
    private string? _checkField;
    private string? _resultField;
    private string? _displayExpression;
    private bool _isManualTriggered = true;
    private bool _isPassingTriggered;
    private bool _intervalEnabled;

    public int Id { get; set; }

    public int Order { get; set; }


    public abstract string DisplayName { get; }
    public abstract string InformationString { get; }

    /// <summary>
    /// Name of the template (visible in UI)
    /// </summary>
    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            OnPropertyChanged(nameof(Name));
        }
    }

    /// <summary>
    /// Field which is shown into the UI.
    /// </summary>
    public string? DisplayExpression
    {
        get => _displayExpression;
        set
        {
            _displayExpression = value;
            OnPropertyChanged(nameof(DisplayExpression));
        }
    }

    /// <summary>
    /// Expression which need to eval to true to get sent
    /// </summary>
    public string? FilterExpression
    {
        get => _filterExpression;
        set
        {
            _filterExpression = value;
            OnPropertyChanged(nameof(FilterExpression));
        }
    }

    /// <summary>
    /// Field which is true if the template was successfully send out
    /// </summary>
    public string? CheckField
    {
        get => _checkField;
        set
        {
            _checkField = value;
            OnPropertyChanged(nameof(CheckField));
        }
    }

    /// <summary>
    /// Result message of template
    /// </summary>
    public string? ResultField
    {
        get => _resultField;
        set
        {
            _resultField = value;
            OnPropertyChanged(nameof(ResultField));
        }
    }

    /// <summary>
    /// Interval for template
    /// </summary>
    public TimeSpan? Interval { get; set; }

    /// <summary>
    /// The three trigger modes exclude each other: switching one on switches the other two off
    /// through their setters. Switching one off leaves the others as they are, so all three can be
    /// false at once.
    /// </summary>
    public bool IntervalEnabled
    {
        get => _intervalEnabled;
        set
        {
            _intervalEnabled = value;
            if (value)
            {
                IsManualTriggered = false;
                IsPassingTriggered = false;
            }

            OnPropertyChanged(nameof(IntervalEnabled));
        }
    }

    public bool IsManualTriggered
    {
        get => _isManualTriggered;
        set
        {
            _isManualTriggered = value;
            if (value)
            {
                IsPassingTriggered = false;
                IntervalEnabled = false;
            }

            OnPropertyChanged(nameof(IsManualTriggered));
        }
    }

    public bool IsPassingTriggered
    {
        get => _isPassingTriggered;
        set
        {
            _isPassingTriggered = value;
            if (value)
            {
                IsManualTriggered = false;
                IntervalEnabled = false;
            }

            OnPropertyChanged(nameof(IsPassingTriggered));
        }
    }

    public string? TimingPointName { get; set; }


    public string? TimingPointFilter { get; set; }

    internal DateTime _lastTimeSent { get; set; } = DateTime.MinValue;

    /// <summary>
    /// Excluded from database mapping, like ScribanContext, so each instance gets a fresh parser
    /// from this initializer rather than a stored one.
    /// </summary>
    [NotMapped] protected PelvaNorTemplateParser _templateParser = new();

    [NotMapped] public ScribanContext ScribanContext { get; set; } = new(null);

    public virtual IList<BaseSendingItem> Items { get; set; } =
        new System.Collections.ObjectModel.ObservableCollection<BaseSendingItem>();

    /// <summary>
    /// Only send out passings which are mapped to this bib once.
    /// </summary>
    public bool AllowOnlyOnePassingForSameBib { get; set; }

    public BaseTemplate()
    {
    }

    public BaseTemplate(BulkSender bulkSender)
    {
    }

    public virtual void Start()
    {
    }

    public abstract Task RefreshAsync();

    internal abstract BaseTemplate Clone();

    internal virtual void AddTemplateFields(List<string> fields)
    {
        // The cleaned value is written back to CheckField, so the template keeps the cleaned form
        // afterwards. CheckField is added even when empty; the other expressions are added only
        // when set.
        CheckField = PelvaNorTemplateParser.CleanTemplateString(CheckField);
        fields.Add(CheckField);

        if (DisplayExpression.IsNotNullOrEmpty()) fields.Add(DisplayExpression);

        if (FilterExpression.IsNotNullOrEmpty()) fields.Add(FilterExpression);

        if (TimingPointFilter.IsNotNullOrEmpty()) fields.Add(TimingPointFilter);
    }

    public async Task SendAllItems()
    {
        // Only items whose check field is still false are sent. The selection is copied to a list
        // first, and the SendAsync calls run concurrently, so their completion order is not fixed.
        await Parallel.ForEachAsync(
            Items.Where(c => !c.CheckFieldValue).ToList(),
            async (item, token) => { await item.SendAsync(); });
    }

    /// <summary>
    /// Fills ScribanContext from the converter config: global variables by key, and global lists
    /// and HTTP requests by name, each with its response as the value.
    /// </summary>
    public virtual void UpdateScriptingContext()
    {
        var app = Application.Current as App;
        foreach (var globalVariable in app.AppHelper.Config.Value.Converter.GlobalVariables)
            ScribanContext.Add(globalVariable.Key, globalVariable.Value);
        foreach (var globalPelvaNorList in app.AppHelper.Config.Value.Converter
                     .GlobalPelvaNorLists)
            ScribanContext.Add(globalPelvaNorList.Name, globalPelvaNorList.Response);
        foreach (var globalHttpRequest in app.AppHelper.Config.Value.Converter
                     .GlobalHttpRequests)
            ScribanContext.Add(globalHttpRequest.Name, globalHttpRequest.Response);
    }


    public abstract void InitializeScribanScripts();

    internal async Task OnPassingReceivedAsync(PelvaNorPassing passing)
    {
        if (!IsPassingTriggered)
            return;
        if (passing.TimingPointName is null)
            return;
        // A passing matches when its timing point equals TimingPointName ignoring case, or exactly
        // equals the value that the TimingPointFilter expression yields for that passing. For
        // example, "Finish" matches a configured "finish".
        if (!passing.TimingPointName.Equals(TimingPointName, StringComparison.CurrentCultureIgnoreCase)
            && !passing.TimingPointName.Equals(passing.Get<string>(TimingPointFilter!, "")))
            return;
        if (!FilterExpression.IsNullOrEmpty())
        {
            var expression = FilterExpression!;
            // Because the default is false, a passing for which the expression yields no value is
            // dropped.
            if (!passing.Get<bool>(expression, false))
                return;
        }

        // With one passing per bib, an existing item in Error state lets the bib be sent again,
        // with only a log line noting it. Any other state, including one that is still sending,
        // drops the passing.
        if (AllowOnlyOnePassingForSameBib)
        {
            var existingItem = Items.FirstOrDefault(i => i.Bib == passing.Bib);
            if (existingItem != null)
            {
                if (existingItem.State == SendingStates.Error)
                {
                    var app = (Application.Current as App)!;
                    app.Log.Log(evdaro.Logging.LogTypes.Information,
                        $"Bib {existingItem.Bib} was tried to send out but failed is sent out now");
                }
                else
                {
                    var app = (Application.Current as App)!;
                    app.Log.Log(evdaro.Logging.LogTypes.Information,
                        $"Bib {existingItem.Bib} was already sent out and is ignored");
                    return;
                }
            }
        }


        // The passing's fields are reordered by Shuffle before sending unless Performance or
        // Extreme Performance mode is set.
        if (!(Application.Current as App)!.AppHelper.Settings.Value.IsPerformance &&
            !(Application.Current as App)!.AppHelper.Settings.Value.IsExtremePerformance)
            passing.Fields.Shuffle();

        await SendPassingAsync(passing);
    }

    protected abstract Task SendPassingAsync(PelvaNorPassing passing);
}
