/*
 * Collects list names and contests for one request; both lists start empty, never null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace PelvaNorExchange.Models;

public class PelvaNorMultiRequest
{
    public List<string> Listnames { get; set; } = new();

    public List<PelvaNorContest> Contests { get; set; } = new();
}
