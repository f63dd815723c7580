/*
 * Runtime status of one exporter read from JSON, tied to it by ExporterID, with pause and
 * connection flags and counts of trigger reads and writes.
 */
using System.Text.Json.Serialization;

namespace evdaro.PelvaNor.WebServer.Event;

public class ExporterStatusModel
{
  [JsonPropertyName("ExporterID")]
  public int Id { get; set; }
  
  [JsonPropertyName("Paused")]
  public bool IsPaused { get; set; }
  
  [JsonPropertyName("Connected")]
  public bool IsConnected { get; set; }

  [JsonPropertyName("TriggerRead")]
  public int CountTriggerRead { get; set; }

  [JsonPropertyName("TriggerWritten")]
  public int CountTriggerWritten { get; set; }
}
