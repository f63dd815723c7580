/*
 * Combines a participant's bib, id and last name with JSON fields passed to the FieldModel base;
 * the parameterless constructor leaves the empty-string defaults.
 */
using evdaro.PelvaNor.WebServer.Event;
using System;
using System.Text.Json;
using System.Collections.Generic;
using evdaro.Wpf;
using PelvaNorExchange.TriggeredActions;
using evdaro.Extensions;

namespace PelvaNorExchange.Models;

public class PelvaNorParticipant : FieldModel
{
    public DateTimeOffset ReceivedAt { get; set; }
    public int Bib { get; set; }
    public string CompetitorId { get; set; } = "";
    public string Lastname { get; set; } = "";

    public PelvaNorParticipant()
    {
    }

    public PelvaNorParticipant(Participant participant, JsonElement item, IList<string> fields) : base(item, fields)
    {
        Bib = participant.Bib;
        CompetitorId = participant.Id;
        Lastname = participant.Lastname;
    }

    /// <summary>
    /// First name is upper-cased and missing fields read as empty, so first name "abc" and last
    /// name "Def" give "ABC Def", and no fields give a single space.
    /// </summary>
    public string Name => Get<string>("FIRSTNAME", "").ToUpper() + " " + Get<string>("LASTNAME", "");
    public override string ToString() => $"{Bib}";
}
