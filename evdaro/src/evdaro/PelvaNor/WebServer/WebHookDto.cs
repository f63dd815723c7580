/*
 * Base for webhook payloads, reading the competitor fields from Values by the keys ID, BIB and
 * LASTNAME.
 */
namespace evdaro.PelvaNor.WebServer;

public abstract class WebHookDto
{
    public string? EventID { get; set; } // EventID from WebHook
    public int WebHookID { get; set; } // ID from Webhook

    public DateTimeOffset TimeStamp { get; set; }
    public Dictionary<string, object>? Values { get; set; }

    public string? CompetitorId => Values!["ID"].ToString();
    /// <summary>
    /// A BIB value that is not an integer yields 0, a missing ID or BIB key makes the indexer
    /// throw, and a missing LASTNAME yields null.
    /// </summary>
    public int Bib => int.TryParse(Values!["BIB"].ToString(), out var bib) ? bib : 0;
    public string? Lastname => Values!.ContainsKey("LASTNAME") ? Values["LASTNAME"].ToString() : null;

}
