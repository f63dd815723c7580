using System;

namespace PelvaNorExchange
{
    /// <summary>
    /// The features a licence can hold (licence feature names).
    /// </summary>
    [Flags]
    public enum LicensesFeatures
    {
        PhotofinishSync = 1,
        DisplayBoards = 2,
        ResultBooks = 4,
        PassingsSending = 8,
    }

    /// <summary>
    /// The program's licence state, as the licence button shows it.
    /// </summary>
    public enum LicenseStatus
    {
        Unlicensed,
        Licensed,
        Trial,
        Fingerprint,
    }

    /// <summary>
    /// The product names the program's licences are made out to.
    /// </summary>
    internal static class LicensingSettings
    {
        public const string ForExchange = "PelvaNorExchange";
        public const string ForExchangeSuite = "PelvaNorExchangeSuite";
    }
}
