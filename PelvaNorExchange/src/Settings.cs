/*
 * Holds the program-wide settings; each property starts with a new object or a fixed value, except
 * OnlineActivation and Locale, which start null.
 */
using evdaro.Licensing;
using evdaro.Wpf.Settings;
using evdaro.Themes;
using PelvaNorExchange.Communication;

namespace PelvaNorExchange
{
    /// <summary>
    /// The program's settings (Settings.json under Documents): the same for every config.
    /// </summary>
    public class Settings
    {
        public PelvaNorSettings Converter { get; set; } = new PelvaNorSettings();
        /// <summary>
        /// This has no default, so code that reads it must allow for null until it is assigned.
        /// </summary>
        public OnlineActivationSettings OnlineActivation { get; set; }
        public WindowPosition WindowPosition { get; set; } = new WindowPosition();
        public Theme Theme { get; set; } = Theme.Castlight;
        public string Locale { get; set; }
        public bool IsPerformance { get; set; }
        public bool IsExtremePerformance { get; set; }
    }
}
