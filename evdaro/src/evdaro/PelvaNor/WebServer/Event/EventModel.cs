/*
 * Event list entry read from JSON, plus display strings for its optional date and its checked-out
 * flag.
 */
using System.Text.Json.Serialization;

namespace evdaro.PelvaNor.WebServer.Event;

public class EventModel
{
	[JsonPropertyName("ID")]
  public string Id { get; set; }

	[JsonPropertyName("EventName")]
  public string Name { get; set; }

	[JsonPropertyName("EventDate")]
  public DateTime? Date { get; set; }
  /// <summary>
  /// Empty for a null date, otherwise year-month-day joined by dashes.
  /// </summary>
  public string DateString => Date is null ? "" : Date.Value.ToString("yyyy-MM-dd");

	[JsonPropertyName("CheckedOut")]
  public bool IsCheckedOut {get;set;}
  public string IsCheckedOutString => IsCheckedOut ? "Checked Out" : "";
}
