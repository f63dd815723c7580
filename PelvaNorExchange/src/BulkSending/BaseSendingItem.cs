/*
 * Represents one row to be sent by a bulk-sending template: the bib, its field values and the send
 * outcome, with change notification so WPF bindings refresh. The constructor copies bib and fields
 * from a FieldModel and evaluates the template's check field and display expression against it
 * once. Concrete subclasses supply SendAsync and GetInformationString. Progress is reported by
 * setting State, SentAt, SendDuration and Result, and each of these also raises notifications for
 * the properties derived from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Threading.Tasks;
using System.Windows;
using evdaro.Extensions;
using evdaro.PelvaNor.WebServer.Event;
using evdaro.Wpf;
using PelvaNorExchange.Templates;

namespace PelvaNorExchange.BulkSending;

[Serializable]
public abstract class BaseSendingItem : NotifyPropertyChanged
{
    private DateTime? _sentAt;
    private SendingStates _state;
    private string? _message = null;
    private TimeSpan? _sendDuration = null;
    private bool _checkFieldValue;
    private string? _displayExpressionValue = null;


    public int Id { get; set; }

    public virtual BaseTemplate Template { get; set; } = null!;


    public BaseSendingItem()
    {
    }

    public BaseSendingItem(BaseTemplate template, FieldModel item)
    {
        Template = template;
        Bib = item.Bib;
        Fields = item.Fields;
        // The check field is cleaned before lookup; when it ends up empty, CheckFieldValue stays
        // false, so SendAllItems treats the item as not yet sent.
        var checkField = PelvaNorTemplateParser.CleanTemplateString(template.CheckField);
        if (!checkField.IsNullOrEmpty())
        {
            CheckFieldValue = item.GetBoolean(checkField);
        }

        if (template.DisplayExpression.IsNotNullOrEmpty())
        {
            // Falls back to "---" when the expression yields no value for this item.
            DisplayExpressionValue = item.GetString(template.DisplayExpression, "---");
        }
    }

    public int Bib { get; set; }

    [NotMapped] public Dictionary<string, object?> Fields { get; }

    /// <summary>
    /// Also raises notifications for the four Is* flags, because they are computed from State and
    /// have no setters of their own.
    /// </summary>
    public SendingStates State
    {
        get => _state;
        set
        {
            _state = value;
            OnPropertyChanged(nameof(State));
            OnPropertyChanged(nameof(IsWaiting));
            OnPropertyChanged(nameof(IsError));
            OnPropertyChanged(nameof(IsSending));
            OnPropertyChanged(nameof(IsSuccess));
        }
    }

    public DateTime? SentAt
    {
        get => _sentAt;
        set
        {
            _sentAt = value;
            OnPropertyChanged(nameof(SentAt));
            OnPropertyChanged(nameof(TimestampInformation));
        }
    }

    public bool CheckFieldValue
    {
        get => _checkFieldValue;
        set
        {
            _checkFieldValue = value;
            OnPropertyChanged(nameof(CheckFieldValue));
        }
    }

    public string? DisplayExpressionValue
    {
        get => _displayExpressionValue;
        set
        {
            _displayExpressionValue = value;
            OnPropertyChanged(nameof(DisplayExpressionValue));
        }
    }

    public bool IsWaiting => State == SendingStates.None;
    public bool IsSending => State == SendingStates.Sending;
    public bool IsSuccess => State == SendingStates.Success;
    public bool IsError => State == SendingStates.Error;

    public TimeSpan? SendDuration
    {
        get => _sendDuration;
        set
        {
            _sendDuration = value;
            OnPropertyChanged(nameof(SendDuration));
            OnPropertyChanged(nameof(TimestampInformation));
        }
    }


    public virtual async Task ResetCheckFieldAsync()
    {
        if (!Template.CheckField.IsNullOrEmpty())
        {
            // The local flag is cleared only when the server reports that the field write
            // succeeded; a false result leaves CheckFieldValue unchanged.
            if (await (Application.Current as App)!.ApiServer.SetFieldAsync(Bib, Template.CheckField!, "false"))
                CheckFieldValue = false;
        }
    }

    public string TimestampInformation
    {
        get
        {
            // Example: SentAt 14:03:07 with SendDuration 2.6 s gives "14:03:07 (3s)". With no
            // SentAt only the duration part remains, and with neither value the result is empty.
            return (SentAt?.ToString("HH:mm:ss")) + (SendDuration.HasValue
                ? $" ({SendDuration.Value.TotalSeconds:#####0}s)"
                : "");
        }
    }

    public string? Result
    {
        // Line breaks become " - ", so "timeout\nretry" reads "timeout - retry"; a null message
        // reads as an empty string.
        get => _message?.Replace(Environment.NewLine, " - ").Replace("\n", " - ") ?? "";
        set
        {
            _message = value;
            OnPropertyChanged(nameof(Result));
        }
    }

    internal abstract string GetInformationString();

    internal abstract Task SendAsync();
}
