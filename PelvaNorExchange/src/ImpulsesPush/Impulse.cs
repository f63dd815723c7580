/*
 * A bindable record of one timing impulse: its bib, time, channel, port number and tag. It also
 * holds whether it was pushed and its sync state compared with the server, and offers that state
 * as display text. Only WasPushed and State raise change notifications; the other properties are
 * plain and are filled in before the impulse is shown.
 */
using evdaro.Competition;
using evdaro.Wpf;
using PelvaNorExchange.Models;

namespace PelvaNorExchange.ImpulsesPush;

public class Impulse : NotifyPropertyChanged
{
    private bool _wasPushed;
    private ResultState _state;

    public int Bib { get; set; }
    public Time Time { get; set; }
    public string Channel { get; set; }
    public int? PortNr { get; set; }

    public bool WasPushed
    {
        get => _wasPushed;
        set
        {
            _wasPushed = value;
            OnPropertyChanged("WasPushed");
        }
    }

    public ResultState State
    {
        get => _state;
        set
        {
            _state = value;
            OnPropertyChanged(nameof(State));
            // StateString is derived from State and has no setter, so it must be announced here or
            // bound views would keep showing the old text.
            OnPropertyChanged(nameof(StateString));
        }
    }

    public string StateString
    {
        get
        {
            switch (State)
            {
                case ResultState.Unknown:
                    return "";
                case ResultState.Synced:
                    return "Synced";
                case ResultState.TimeDiffers:
                    return "Time is different";
                case ResultState.BibNotOnOtherSide:
                    return "Bib not found";
                case ResultState.MultipleResultsSameBib:
                    return "Multiple results for bib";
                default:
                    // Any ResultState value without a case here, including an undefined cast
                    // number, throws when the text is read.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    public object Tag { get; set; }
}
