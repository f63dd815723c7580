/*
 * Trigger DTOs without name attributes, so JSON keys bind by the C# property names unless
 * serializer options differ.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace PelvaNorExchange.Models;

public class PelvaNorTriggersDto
{
    public List<PelvaNorTriggerDto> Triggers { get; set; }
}

public class PelvaNorTriggerDto
{
    public int TriggerId { get; set; }
    public int Result { get; set; }
    public int RawDataId { get; set; }
    public string SplitName { get; set; }
    public int Bib { get; set; }
    /// <summary>
    /// Starts empty, so a missing Fields key leaves an empty list.
    /// </summary>
    public List<object> Fields { get; set; } = new();
}
