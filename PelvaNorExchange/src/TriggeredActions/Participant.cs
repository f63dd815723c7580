/*
 * Abstract base for participant records, holding the receipt time, identifier, bib number and last
 * name.
 */
namespace PelvaNorExchange.TriggeredActions;
using System;
using System.Runtime;
public abstract class Participant
{
    public DateTimeOffset ReceivedAt { get; set; }
    public string Id { get; set; }
    public int Bib { get; set; }
    public string Lastname { get; set; }
}
