/*
 * Root displayboard section of the configuration, holding one settings entry per board.
 */
namespace PelvaNorExchange.Displayboards
{
    [Serializable]
    public class DisplayboardsSettings
    {
        public bool ReferenceTimesFullPrecision { get; set; } = true;

        public List<DisplayboardSettings> Displayboards { get; set; } = [];
    }
}
