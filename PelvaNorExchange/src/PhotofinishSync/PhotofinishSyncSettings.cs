/*
 * Serializable photofinish sync settings. Only the contest id and timing point name raise change
 * notifications; the other properties are plain.
 */
using System;
using evdaro.Wpf;

namespace PelvaNorExchange.PhotofinishSync;

[Serializable]
public class PhotofinishSyncSettings : NotifyPropertyChanged
{
    private int? pelvaNorsContestId;
    private string pelvaNorTimingPointName;
    
    public PhotofinishSyncModes Mode { get; set; }
    public PhotofinishSocketProtocols SocketProtocol { get; set; }
    /// <summary>
    /// Syncing time of day and deleting server raw times missing locally both default to on, and
    /// the rank field name defaults to PhotofinishRank.
    /// </summary>
    public bool SyncTimeOfDayToServer { get; set; } = true;
    public bool DeleteRawTimesNotPresentLocallyFromServer { get; set; } = true;
    public string PhotofinishFilename { get; set; }
    public bool AutoSyncPhotofinish { get; set; }
    public string PhotofinishRankFieldName { get; set; } = "PhotofinishRank";

    public int? PelvaNorContestId
    {
        get => pelvaNorsContestId;
        set
        {
            pelvaNorsContestId = value;
            OnPropertyChanged(nameof(PelvaNorContestId));
        }
    }

    public string PelvaNorTimingPointName
    {
        get => pelvaNorTimingPointName;
        set
        {
            pelvaNorTimingPointName = value;
            OnPropertyChanged(nameof(PelvaNorTimingPointName));
        }
    }
}
