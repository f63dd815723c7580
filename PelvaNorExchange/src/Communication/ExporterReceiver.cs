/*
 * Turns each text line from the exporter connection into a passing and forwards it to the PelvaNor
 * converter. A line is split on semicolons into a timing point name and a bib number. A line that
 * fails to parse, or whose first field is numeric, triggers a warning box at most once per
 * receiver. Parsed passings are logged and handed to the converter, and then the base handler
 * runs.
 */
using System;
using System.Windows;
using evdaro.Communication;
using evdaro.Logging;
using PelvaNorExchange.Localization;

namespace PelvaNorExchange.Communication;

public class ExporterReceiver : evdaro.Communication.Communication
{
    private readonly App _app;
    private readonly PelvaNor _conv;
    /// <summary>
    /// Set once the format warning has been shown. Afterwards unparsable lines are dropped
    /// silently, and passings with a numeric timing point name go through.
    /// </summary>
    private bool _hasMessageAlreadyBeenShown = false;

    public ExporterReceiver(PelvaNor converter) : base(((App)Application.Current).AppHelper.Config.Value.ExporterReceiver)
    {
        _app = (Application.Current as App)!;
        _conv = converter;
    }

    public override void OnLineReceived(LineReceivedEventArgs e)
    {
        ExporterPassing? passing = ExporterPassing.CreateFromExporterLine(e.Line);
        _app.ApiLog.Log(e.Line);

        // A numeric first field, as in "7;105;…", is taken as a sign that the fields are in the
        // wrong order. The line that raises the warning is itself dropped.
        if (!_hasMessageAlreadyBeenShown && (passing is null || int.TryParse(passing.TimingPointName, out _)))
        {
            _hasMessageAlreadyBeenShown = true;
            MessageBox.Show($"{Strings.ExporterCommunicationIssue}\n\n{Strings.Received}:{e.Line}\n\n{Strings.Expected}: {Strings.TimingPoint};{Strings.Bib};{Strings.Milliseconds}{Strings.ExporterCommunicationIssueMessageBoxExplanation}",
                Strings.ExporterCommunicationIssue, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            return;
        }
        
        if (passing is null)
            return;
        
        _app.Log.Log($"{passing.Bib};{passing.TimingPointName}");

        _conv.OnPassingReceived(passing);
        
        base.OnLineReceived(e);
    }
}

public class ExporterPassing
{
    public DateTimeOffset ReceivedAt { get; set; }
    public int Bib { get; set; }
    public string? TimingPointName { get; set; }

    public static ExporterPassing? CreateFromExporterLine(string exporterLine)
    {
        string[] split = exporterLine.Trim().Split(';');

        if (split.Length < 2)
            return null;

        // Any third field is not read, and ReceivedAt comes from the local clock at parse time.
        if (!int.TryParse(split[1], out int bib))
            return null;

        return new ExporterPassing
        {
            ReceivedAt = DateTimeOffset.Now, TimingPointName = split[0], Bib = bib
        };
    }
}
