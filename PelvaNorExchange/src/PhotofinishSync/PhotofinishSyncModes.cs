namespace PelvaNorExchange.PhotofinishSync;

/// <summary>
/// Where the photofinish results come from: a result file (watched for changes) or the
/// photofinish socket port. The order is the order of the mode box in the view.
/// </summary>
public enum PhotofinishSyncModes
{
	File,
	Socket
}
