/*
 * One raw time row with a sync state; setting State also announces StateString, so bound views
 * refresh the derived text.
 */
using evdaro.Competition;
using evdaro.Wpf;
using System;
using System.Text.Json.Serialization;

namespace PelvaNorExchange.Models;

public class PelvaNorRawData : NotifyPropertyChanged
{
    private ResultState _state;
        
    public int Bib { get; set; }
    public Time Time { get; set; }
    public ResultState State
    {
        get => _state;
        set
        {
            _state = value;
            OnPropertyChanged(nameof(State));
            OnPropertyChanged(nameof(StateString));
        }
    }

    /// <summary>
    /// Each listed state maps to fixed text, with Unknown giving an empty string; any other
    /// ResultState value throws when the text is read.
    /// </summary>
    public string StateString => State switch
    {
        ResultState.Unknown => "",
        ResultState.Synced => "Synced",
        ResultState.TimeDiffers => "Time is different",
        ResultState.BibNotOnOtherSide => "Bib not found",
        ResultState.MultipleResultsSameBib => "Multiple results for bib",
        _ => throw new ArgumentOutOfRangeException()
    };

    public bool IsValid { get; set; }
    public int PelvaNorId { get; set; }
}
