/*
 * Static helpers that scripts reach as gaz and dline, building display lines through
 * AlgeGazDlineLine from loosely typed script values converted with the evdaro extension helpers.
 */
using evdaro.Communication.Display.Alge;
using evdaro.Competition;
using evdaro.Extensions;

namespace evdaro.Scripting.Jint.Extensions
{
    public static class AlgeGazDlineExtensions
    {
        public static string Test()
        {
            return "Test2222";
        }

        public static string CreateProtocol(string address, string bib, string rank, string time)
        {
            // A null, empty or single-space address means no address character; otherwise only the
            // first character is used, so "12" sends '1'. A carriage return ends every line.
            var charAddress = address == null || address.Length == 0 || address == " " ? (char?)null : address[0];
            return AlgeGazDlineLine.GetString(charAddress, rank, bib, time) + "\r";
        }

        public static string ToTimeString(object timeValue, object precisionValue, bool showLeadingZeros)
        {
            var time = timeValue.ToTime();

            // A value that does not convert to a time yields a blank of thirteen spaces.
            if (time is null)
                return "             ";

            var precision = precisionValue.GetEnum<Precision>();

            // Precisions above OneTimerOneThousand are capped to it before formatting.
            if (precision > Precision.OneTimerOneThousand)
                precision = Precision.OneTimerOneThousand;

            return AlgeGazDlineLine.GetTimeString(time, precision, showLeadingZeros);
        }
    }
}
