/*
 * Configures an action that prints a named certificate on a named printer, with a page size mode
 * and an orientation. Its stored settings are plain strings and enums. The certificate and printer
 * lists that editors choose from are worked out on each read and are left out of JSON and the
 * database.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using System.Drawing.Printing;
using System.Runtime;
using System.Text.Json.Serialization;
using System.Windows;
using evdaro.PelvaNor.WebServer.Event;
using evdaro.Wpf;
using PelvaNorExchange.Localization;

namespace PelvaNorExchange.TriggeredActions;

public class PrintCertificateActionEntity : ActionEntity
{
    public string CertificateName { get; set; }

    /// <summary>
    /// Each read takes the certificate list from the running app's API server, so it depends on the
    /// current application being an App.
    /// </summary>
    [JsonIgnore]
    [NotMapped]
    public List<CertificateModel> Certificates => (Application.Current as App).ApiServer.PelvaNorCertificates;

    public string PrinterName { get; set; }

    /// <summary>
    /// Rebuilt on every read from the printers installed on the machine, using each entry's string
    /// form as its name.
    /// </summary>
    [JsonIgnore]
    [NotMapped]
    public List<string> Printers
    {
        get
        {
            // The list is never cached, so a printer added while the app runs shows up on the next
            // read.
            var r = new List<string>();
            foreach (var p in PrinterSettings.InstalledPrinters)
                r.Add(p.ToString());
            return r;
        }
    }

    /// <summary>
    /// Editors show the localized display names from Strings rather than the raw enum member names.
    /// </summary>
    [TypeConverter(typeof(EnumDisplayTypeConverter))]
    public enum PagePrintSizes
    {
        [LocalizedEnumDisplayName(nameof(ActualSize), typeof(Strings))]
        ActualSize,
        [LocalizedEnumDisplayName(nameof(Fit), typeof(Strings))]
        Fit,
    }
    public PagePrintSizes PagePrintSize { get; set; }

    [TypeConverter(typeof(EnumDisplayTypeConverter))]
    public enum PagePrintOrientations
    {
        [LocalizedEnumDisplayName(nameof(Auto), typeof(Strings))]
        Auto,
        [LocalizedEnumDisplayName(nameof(Landscape), typeof(Strings))]
        Landscape,
        [LocalizedEnumDisplayName(nameof(Portrait), typeof(Strings))]
        Portrait
    }
    public PagePrintOrientations PagePrintOrientation { get; set; }

    /// <summary>
    /// With certificate "Finisher" and printer "Desk", this reads "Finisher → Desk".
    /// </summary>
    public override string DisplayInfo => $"{CertificateName} → {PrinterName}";
}
