/*
 * Plain property bag holding a countdown span and its string form, exposed as ITimeSpan and
 * ITemplateValue.
 */
using System;

namespace PelvaNorExchange.Displayboards;

public class Countdown : ITimeSpan, ITemplateValue
{
    public TimeSpan Value { get; set; }
    public string ValueString { get; set; }
}
