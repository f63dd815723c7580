/*
 * Plain property bag holding a run-time span and its string form, as ITimeSpan and ITemplateValue.
 */
using System;

namespace PelvaNorExchange.Displayboards;

public class Runtime : ITimeSpan, ITemplateValue
{
    public TimeSpan Value { get; set; }
    public string ValueString { get; set; }
}
