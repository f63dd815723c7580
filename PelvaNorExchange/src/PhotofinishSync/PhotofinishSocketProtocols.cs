namespace PelvaNorExchange.PhotofinishSync;

/// <summary>
/// What the photofinish socket port reads: OptiXml lines (one results document a line, CR-ended) or
/// Vola frames (STX to LF, fields split by SOH).
/// </summary>
public enum PhotofinishSocketProtocols
{
    OptiXml,
    VolaVideoFinish
}
