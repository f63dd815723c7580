/*
 * Holds photofinish results for syncing. Each PhotofinishResult carries a rank, bib, time and
 * comparison state, and derives from that state a localized label and flags for whether it needs
 * syncing or can be uploaded. The file and socket models share a base class with an update
 * timestamp and an observable collection of results, and the file model adds a filename and title.
 */
using System;
using System.Collections.ObjectModel;
using evdaro.Competition;
using PelvaNorExchange.Localization;
using PelvaNorExchange.Models;

namespace PelvaNorExchange.PhotofinishSync;

public class PhotofinishResult : evdaro.Wpf.NotifyPropertyChanged
{
    public int Rank { get; set; }

    public Bib Bib { get; set; }
    public Time Time { get; set; }

    private Models.ResultState _state;

    public Models.ResultState State
    {
        get => _state;
        set
        {
            _state = value;
            // Also raises StateString, since the label is derived from State and bound views would
            // otherwise keep showing the old text.
            OnPropertyChanged(nameof(State));
            OnPropertyChanged(nameof(StateString));
        }
    }

    public string StateString
    {
        get
        {
            switch (State)
            {
                case Models.ResultState.Unknown:
                    return "";
                case Models.ResultState.Synced:
                    return Strings.Synced;
                case Models.ResultState.TimeDiffers:
                    return Strings.TimeDiffers;
                case Models.ResultState.BibNotOnOtherSide:
                    return Strings.BibNotOnOtherSide;
                case Models.ResultState.MultipleResultsSameBib:
                    return Strings.MultipleResultsForSameBib;
                case Models.ResultState.ZeroTime:
                    return Strings.EmptyTime;
                default:
                    // Reading the label throws for any state value that has no case above.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    public Time Runtime { get; set; }

    /// <summary>
    /// A null Bib makes the lifted comparison false, and so does a bib number of 0 or below, so
    /// such a result never needs syncing whatever its state.
    /// </summary>
    public bool NeedsSyncing => (Bib?.BibInteger > 0) &&
       (State is ResultState.BibNotOnOtherSide or ResultState.MultipleResultsSameBib
                or ResultState.TimeDiffers) &&
       (State is not ResultState.ZeroTime);

    /// <summary>
    /// Unlike NeedsSyncing this also accepts Synced, while Unknown and ZeroTime results are not
    /// uploadable.
    /// </summary>
    public bool CanBeUploaded => Bib?.BibInteger > 0 &&
        (State is ResultState.BibNotOnOtherSide or ResultState.MultipleResultsSameBib
        or ResultState.Synced or ResultState.TimeDiffers);
}


public class PhotofinishFileModel : PhotofinishBaseModel
{
    public string Filename { get; set; }

    public string Title { get; set; }
}

public class PhotofinishSocketModel : PhotofinishBaseModel
{
}

public abstract class PhotofinishBaseModel
{
    public DateTime UpdatedAt { get; set; }

    public ObservableCollection<PhotofinishResult> Results { get; set; } = new();
}
