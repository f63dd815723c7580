/*
 * Maps a list definition nested under the JSON key "list"; the inner types carry no name
 * attributes and so bind by their C# property names.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace PelvaNorExchange.Models;

public class PelvaNorListDto
{
    [JsonPropertyName("list")]
    public PelvaNorListDefinitionDto List { get; set; }
}

public class PelvaNorListDefinitionDto
{
    public string ListName { get; set; }
    public List<PelvaNorListFieldDto> Fields { get; set; }
}

public class PelvaNorListFieldDto
{
    public string Expression { get; set; }
    public string Label { get; set; }
}
