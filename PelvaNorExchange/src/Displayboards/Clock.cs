/*
 * Plain property bag holding a clock time, the current time and a string form.
 */
using System;

namespace PelvaNorExchange.Displayboards;

public class Clock : ITemplateValue
{
    public DateTime Value { get; set; }
    public DateTime Now { get; set; }
    public string ValueString { get; set; }
}
