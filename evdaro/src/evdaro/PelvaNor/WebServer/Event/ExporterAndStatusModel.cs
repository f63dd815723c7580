/*
 * Pairs an exporter with its optional status; both flags read false while no status is set.
 */
namespace evdaro.PelvaNor.WebServer.Event;

public class ExporterAndStatusModel
{
  public ExporterModel Exporter { get; set; }
  public ExporterStatusModel Status {  get; set; }

  public bool IsConnected { get => this.Status?.IsConnected ?? false; }
  public bool IsPaused { get => this.Status?.IsPaused ?? false; }
}
