/*
 * Groups raw time rows received for one timing point, contest and event. Only TimingPoint and
 * ContestId announce changes; the others are plain properties.
 */
using System;
using System.Collections.Generic;
using evdaro.Wpf;

namespace PelvaNorExchange.Models;

public class PelvaNorRawDataHolder : NotifyPropertyChanged
{
    private string timingPoint;
    private int? contestId;

    public DateTime ReceivedAt { get; set; }
    /// <summary>
    /// The 24-hour clock time of ReceivedAt, such as 14:05:09, with the date dropped.
    /// </summary>
    public string ReceivedAtString => ReceivedAt.ToString("HH:mm:ss");
    public string TimingPoint
    {
        get => timingPoint;
        set
        {
            timingPoint = value;
            OnPropertyChanged(nameof(TimingPoint));
        }
    }
    public int? ContestId
    {
        get => contestId;
        set
        {
            contestId = value;
            OnPropertyChanged(nameof(ContestId));
        }
    }
    public string EventId { get; set; }
    public List<PelvaNorRawData> RawData { get; set; }
}
