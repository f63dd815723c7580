/*
 * Each ActionModel is one log entry for a TriggeredActionEntity applied to one participant's
 * fields. Execute refreshes the bib from the fields and checks the owning entity's triggers
 * against the contest and filter. It then runs each print-certificate or script step and records
 * the result in State. WPF bindings follow State, DisplayInfo, Bib and Fields through change
 * notifications. WriteToLogAsync writes the finished entry to the program log.
 */
using Newtonsoft.Json;
using Syncfusion.Windows.PdfViewer;
using evdaro.Extensions;
using evdaro.Logging;
using evdaro.PelvaNor.WebServer.Event;
using evdaro.Wpf;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PelvaNorExchange.TriggeredActions
{
    public class ActionModel : NotifyPropertyChanged
    {
        /// <summary>
        /// The configured entity whose Triggers and Actions Execute walks through.
        /// </summary>
        public TriggeredActionEntity Entity { get; set; }

        public Triggers Triggers { get; set; }

        private ActionStates state;
        private string displayInfo;
        private int bib;

        public string DisplayInfo
        {
            get
            {
                return displayInfo;
            }
            set
            {
                displayInfo = value;
                OnPropertyChanged(nameof(DisplayInfo));
            }
        }

        public int Bib
        {
            get
            {
                return bib;
            }
            set
            {
                bib = value;
                OnPropertyChanged(nameof(Bib));
            }
        }

        public string? CompetitorId { get; set; }
        public ActionStates State
        {
            get
            {
                return state;
            }
            set
            {
                // The Is* flags derive from state, so bindings on them are told to refresh
                // whenever State changes.
                state = value;
                OnPropertyChanged(nameof(State));
                OnPropertyChanged(nameof(IsDeferred));
                OnPropertyChanged(nameof(IsWaiting));
                OnPropertyChanged(nameof(IsProcessing));
                OnPropertyChanged(nameof(IsSuccess));
                OnPropertyChanged(nameof(IsError));
                OnPropertyChanged(nameof(IsNotMatching));
            }
        }

        /// <summary>
        /// Exactly one of these flags is true at a time, because each compares State with a
        /// different value.
        /// </summary>
        public bool IsDeferred => State == ActionStates.Deferred;
        public bool IsWaiting => State == ActionStates.Waiting;
        public bool IsProcessing => State == ActionStates.Processing;
        public bool IsSuccess => State == ActionStates.Success;
        public bool IsError => State == ActionStates.Error;
        public bool IsNotMatching => State == ActionStates.TriggerConditionsDoNotMatch;

        private FieldModel fields;
        public FieldModel Fields
        {
            get
            {
                return fields;
            }
            set
            {
                fields = value;
                OnPropertyChanged(nameof(Fields));
            }
        }
        /// <summary>
        /// When true, Execute holds the entry in Waiting until the fields carry a FullName.
        /// </summary>
        public bool IsNewParticipant { get; set; }

        /// <summary>
        /// Moves State through Processing to one end state: Waiting, TriggerConditionsDoNotMatch,
        /// Success or, when a print or script failed, Error; the remaining actions still run.
        /// </summary>
        internal async Task Execute()
        {
            // The App instance supplies the log, the API server and the dispatcher used below.
            var app = System.Windows.Application.Current as App;
            State = ActionStates.Processing;
            if(CompetitorId != null)
            {
                // A bib of 0 in the fields is treated as not yet assigned, so the whole field set
                // is logged for diagnosis.
                if(Fields.Bib == 0)
                {
                    app!.Log.Log(LogTypes.Verbose, $"# {CompetitorId}:" + string.Join(", ", Fields.Fields.Select(c => $"{c.Key}: {c.Value}")));
                }

                // Only a positive bib from the fields replaces the reader's bib. For example, Bib
                // 12 and Fields.Bib 305 give Bib 305, while Fields.Bib 0 leaves 12.
                if(Bib != Fields.Bib && Fields.Bib > 0)
                {
                    app!.Log.Log(LogTypes.Verbose, $"# {CompetitorId}: Assigning rfid participant {Bib} reader to bib {Fields.Bib}");
                    Bib = Fields.Bib;
                }
            }

            // Returning here keeps the entry in Waiting, and no trigger or action runs.
            if (IsNewParticipant && Fields.Get<string>("FullName", null)!.IsNullOrEmpty())
            {
                State = ActionStates.Waiting;
                return;
            }

            // The entry shows as "FullName - ContestId", and a missing contest shows as 0.
            DisplayInfo = $"{Fields.Get<string>("FullName", "")} - {Fields.Get<int>("ContestId", 0)}";

            bool found = false;
            // The first trigger that passes ends the search, so later triggers are never checked.
            foreach (TriggerEntity t in Entity.Triggers)
            {
                // A null or non-positive trigger ContestId matches any contest. Otherwise the ids
                // must be equal: trigger 5 against contest 3 is skipped.
                if (t.ContestId > 0 && Fields.Get<int>("ContestId", 0) != t.ContestId)
                {
                    continue;
                }
                if (t.FilterExpression.IsNotNullOrEmpty())
                {
                    var expression = t.FilterExpression!;
                    // The filter text is passed to Fields.Get<bool> with a default of false, and
                    // the trigger passes only when that gives true.
                    if (!Fields.Get<bool>(expression, false))
                    {
                        continue;
                    }
                }
                found = true;
                break;
            }

            // With no triggers at all, the entry also ends here as not matching.
            if (!found)
            {
                State = ActionStates.TriggerConditionsDoNotMatch;
                return;
            }

            // One failing step marks the whole entry as Error, but the loop goes on with the
            // remaining steps.
            bool failed = false;
            foreach(var action in Entity.Actions)
            {
                if(action is PrintCertificateActionEntity printCertificate)
                {
                    // A missing certificate or printer name adds a note to DisplayInfo and skips
                    // the step without setting failed.
                    if(printCertificate.CertificateName.IsNullOrEmpty() || printCertificate.PrinterName.IsNullOrEmpty())
                    {
                        DisplayInfo += " - wykryto błędny plik wydruku lub jego drukarkę.";
                        continue;
                    }

                    try
                    {
                        // A random name in the temp folder; no empty placeholder file is created.
                        var tempFilename = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".pdf");
                        // The certificate PDF for this bib is downloaded to the temp path before
                        // anything is printed.
                        var webserver = await app!.ApiServer.GetEventClientAsync(false);
                        await webserver.DownloadCertificatePdfAsync(printCertificate.CertificateName!, tempFilename, Bib);
                        // PdfViewerControl is a WPF control, so it is created and used on the UI
                        // thread through the dispatcher.
                        app.Dispatcher.Invoke(() =>
                        {
                            PdfViewerControl pdfViewer = new PdfViewerControl();
                            pdfViewer.Load(tempFilename);
                            // Each setting maps one-to-one onto the viewer's enum, and values not
                            // listed leave the viewer's default.
                            switch (printCertificate.PagePrintOrientation)
                            {
                                case PrintCertificateActionEntity.PagePrintOrientations.Auto:
                                    pdfViewer.PrinterSettings.PageOrientation = PdfViewerPrintOrientation.Auto;
                                    break;
                                case PrintCertificateActionEntity.PagePrintOrientations.Landscape:
                                    pdfViewer.PrinterSettings.PageOrientation = PdfViewerPrintOrientation.Landscape;
                                    break;
                                case PrintCertificateActionEntity.PagePrintOrientations.Portrait:
                                    pdfViewer.PrinterSettings.PageOrientation = PdfViewerPrintOrientation.Portrait;
                                    break;
                            }
                            switch (printCertificate.PagePrintSize)
                            {
                                case PrintCertificateActionEntity.PagePrintSizes.ActualSize:
                                    pdfViewer.PrinterSettings.PageSize = PdfViewerPrintSize.ActualSize;
                                    break;
                                case PrintCertificateActionEntity.PagePrintSizes.Fit:
                                    pdfViewer.PrinterSettings.PageSize = PdfViewerPrintSize.Fit;
                                    break;
                            }
                            // No print status dialog is shown.
                            pdfViewer.PrinterSettings.ShowPrintStatusDialog = false;
                            // For a disabled step the PDF is still downloaded and loaded, and the
                            // info log below is still written.
                            if (!action.IsDisabled)
                            {
                                pdfViewer.Print(printCertificate.PrinterName);
                            }
                        });
                        app.Log.Log(LogTypes.Info, $"Wydrukowano certyfikat {printCertificate.CertificateName!} do drukarki {printCertificate.PrinterName!} dla Bib {Bib}");
                    }
                    catch (Exception ex)
                    {
                        app!.Log.Log(ex, $"Błąd wydruku certyfikatu {printCertificate.CertificateName!} do drukarki {printCertificate.PrinterName!} dla Bib {Bib}: {ex.Message}");
                        failed = true;
                    }
                }
                else if (action is ScriptActionEntity scriptAction && !action.IsDisabled)
                {
                    // The script runs once for this entry, as the program's own script does; it
                    // sees the participant's fields as Participant and the bib as Bib.
                    var script = new Templates.JintScript(new evdaro.Scripting.Jint.JintScriptSettings(scriptAction.Script));
                    script.SetValue("Participant", Fields);
                    script.SetValue("Bib", Bib);
                    script.StartScript();
                    // A false ParsedSuccessful is taken as the script's failure, and its error
                    // message is logged.
                    if (!script.ParsedSuccessful)
                    {
                        app!.Log.Log(LogTypes.Error, $"Script action {scriptAction.Name} for Bib {Bib}: {script.ErrorMessage}");
                        failed = true;
                    }
                }
            }
            // The state is Success when no step set failed, including the case where no step ran
            // at all.
            State = failed ? ActionStates.Error : ActionStates.Success;
        }

        /// <summary>
        /// Writes this entry (bib, state, info and every field) to the program's log.
        /// </summary>
        internal Task WriteToLogAsync()
        {
            // Entity and Fields may be null here: the name then prints empty and the field list
            // prints as empty.
            var app = System.Windows.Application.Current as App;
            app!.Log.Log(LogTypes.Info, $"# {Entity?.Name} Bib {Bib} ({CompetitorId}): {State} {DisplayInfo}: " + string.Join(", ", (Fields?.Fields ?? new()).Select(c => $"{c.Key}: {c.Value}")));
            // All logging is synchronous, so an already completed task is returned.
            return Task.CompletedTask;
        }
    }
}
