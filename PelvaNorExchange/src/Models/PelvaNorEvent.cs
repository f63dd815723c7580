/*
 * Maps an event from JSON and adds two display strings computed from the mapped values.
 */
using System;
using System.Text.Json.Serialization;

namespace PelvaNorExchange.Models;

public class PelvaNorEvent
{
    [JsonPropertyName("ID")]
    public string Id { get; set; }
    [JsonPropertyName("EventName")]
    public string Name { get; set; }
    [JsonPropertyName("EventDate")]
    public DateTime? Date { get; set; }
    /// <summary>
    /// Year-month-day with dashes, or an empty string when no date was sent.
    /// </summary>
    public string DateString => Date?.ToString("yyyy-MM-dd") ?? "";
    [JsonPropertyName("CheckedOut")]
    public bool IsCheckedOut { get; set; }
    public string IsCheckedOutString => IsCheckedOut ? "Vom Race Coordinator bereit gemacht" : "";
}
