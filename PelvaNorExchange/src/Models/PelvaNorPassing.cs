/*
 * Combines a passing's bib and timing point name with JSON fields passed to the FieldModel base;
 * Bib overrides the base member and reads the public _bib field, which the JSON-based constructor
 * fills.
 */
using evdaro.PelvaNor.WebServer.Event;
using System;
using System.Text.Json;
using System.Collections.Generic;
using evdaro.Wpf;
using evdaro.Extensions;
using PelvaNorExchange.Communication;

namespace PelvaNorExchange.Models;

public class PelvaNorPassing : FieldModel
{
    public int _bib;
    public DateTimeOffset ReceivedAt { get; set; }
    public override int Bib => _bib;
    public string TimingPointName { get; set; } = "";

    public PelvaNorPassing()
    {
    }

    public PelvaNorPassing(ExporterPassing passing, JsonElement item, IList<string> fields) : base(item, fields)
    {
        _bib = passing.Bib;
        TimingPointName = passing.TimingPointName;
    }

    public string Name => Get<string>("Firstname", "").ToUpper() + " " + Get<string>("Lastname", "");
    /// <summary>
    /// Bib 42 at point "Finish" prints as "42: Finish".
    /// </summary>
    public override string ToString() => $"{Bib}: {TimingPointName}";
}
