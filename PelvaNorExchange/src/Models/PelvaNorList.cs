using System;
using evdaro.Extensions;

namespace PelvaNorExchange.Models;

/// <summary>
/// A list name in the service's "Group|Name" form.
/// </summary>
public class PelvaNorList
{
    /// <summary>
    /// With no group, this yields a leading pipe before the name.
    /// </summary>
    public string ApiName => 
        Group + "|" + Name;
    public string Group { get; set; }
    public string Name { get;set; }

    public PelvaNorList(string listNameWithGroup)
    {
        // Splits at the first pipe only, so any later pipes stay in the name.
        var index = listNameWithGroup.IndexOf('|');
        if (index < 0)
        {
            Name = listNameWithGroup;
            return;
        }

        Group = listNameWithGroup.Substring(0, index);
        Name = listNameWithGroup.Substring(index + 1);
    }

    public override string ToString()
    {
        return (Group.IsNotNullOrEmpty() ? Group + " > " : "") + 
               Name;
    }
}
