using System;

namespace evdaro.Licensing
{
    /// <summary>
    /// The state of one licence source (licence file, online activation).
    /// </summary>
    internal enum LicensingStates
    {
        NoLicenseFilePresent,
        LicenseParsingError,
        LicenseExpired,
        RestrictionExpired,
        LicenseForWrongProduct,
        OnlineActivationExpired,
        TimeRollback,
        Trial,
        ValidLicensePresent,
    }

    /// <summary>
    /// Where the licence state comes from: none found, the online activation, a licence file
    /// (virtual licence) or a machine fingerprint.
    /// </summary>
    internal enum LicenseSources
    {
        None,
        OnlineActivation,
        Virtual,
        Fingerprint,
    }

    /// <summary>
    /// The state of one licensed feature.
    /// </summary>
    internal class LicensingState
    {
        public bool IsExpired { get; set; }
    }

    internal class Field
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    internal class LicenseReportField
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public bool Expired { get; set; }
    }

    internal static class LicensingConstants
    {
        /// <summary>The licence field that holds the date by which the licence must be activated online again.</summary>
        public const string OnlineActivationExpiresField = "OnlineActivationExpires";
    }

    /// <summary>
    /// The online activation's settings, kept in the program's settings: the key code the user
    /// enters and the licence the activation server returned for it.
    /// </summary>
    public class OnlineActivationSettings
    {
        public string KeyCode { get; set; }
        public string LicenseText { get; set; }
    }

    internal static class LicensingExtensions
    {
        /// <summary>A run time as "1d 02:03:04", or "-" when there is none.</summary>
        public static string ToSummaryString(this TimeSpan? timeSpan)
        {
            if (timeSpan == null)
                return "-";
            var t = timeSpan.Value;
            return t.TotalDays >= 1 ? $"{(int)t.TotalDays}d {t:hh\\:mm\\:ss}" : t.ToString("hh\\:mm\\:ss");
        }
    }
}
