/*
 * Drives a display client over a screens connection by turning each displayboard mode into packets
 * built from a configured template. Each Send override picks one template and hands it to
 * SendTemplate. SendTemplate renders every template property through the template parser and
 * Scriban, then sends either a layout load carrying those values or a batch of updates to the
 * layout already shown. The scrolling-passings mode adds a second batch that shows, hides and
 * fills one panel per passing. SendBatch is the single path to the port, and SetProperty and
 * CallMethod only record packets while SendTemplate has its packet list open.
 */
using Polly;
using evdaro.Communication;
using evdaro.Extensions;
using evdaro.Screens;
using evdaro.Scripting;
using evdaro.Wpf;
using Newtonsoft.Json;
using Scriban;
using Screens.Packets;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection.Metadata;
using System.Runtime;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using PelvaNorExchange.Dialogs;
using PelvaNorExchange.Communication;
using PelvaNorExchange.Models;
using PelvaNorExchange.Templates;

namespace PelvaNorExchange.Displayboards.Screens
{
    public class ScreensDisplayboard : Displayboard, IScriptingContainer
    {

        public ScreensDisplayboardSettings Settings { get; set; }
        public override DisplayboardSettings BaseSettings => Settings;
        public ScreensClient ScreensPort { get; set; }

        /// <summary>
        /// The client is built in the constructor with one port, the one from settings, so index 0
        /// is that port.
        /// </summary>
        public override evdaro.Communication.Communication BasePort => ScreensPort.Ports[0];

        /// <summary>
        /// Backs the templateParser override below; every property script passes through it before
        /// Scriban renders the result.
        /// </summary>
        private PelvaNorTemplateParser _templateParser = new ScreensDisplayboardTemplateParser();

        /// <summary>
        /// Last packet object handed to the port; SendBatch compares it by reference together with
        /// the time of that send.
        /// </summary>
        protected object _lastSent = null;
        private DisplayboardModes? _lastMode;
        #region "Templates"

        /// <summary>
        /// Builds a fresh list of the ten templates on each access, including the per-panel passing
        /// template that has no mode of its own; the constructor and AddTemplateFields walk it to
        /// reach every property script.
        /// </summary>
        public List<ScreensDisplayboardBaseTemplate> AllTemplates =>
        [
            Settings.ClearTemplate,
            Settings.ClockTemplate,
            Settings.TextTemplate,
            Settings.CountdownTemplate,
            Settings.RuntimeTemplate,
            Settings.PassingTemplate,
            Settings.AnnouncementTemplate,
            Settings.ScrollingPassingsTemplate,
            Settings.ScrollingPassingsPassingTemplate,
            Settings.LapCounterTemplate
        ];



        #endregion

        #region "Constructor"

        public ScreensDisplayboard(Displayboards displayboards, ScreensDisplayboardSettings settings) : base(displayboards)
        {
            // Settings must be assigned before AllTemplates is read, since that list is built from
            // it.
            Settings = settings;
            foreach (var template in AllTemplates)
            {
                foreach (var property in template.Properties)
                {
                    // Each property script is compiled once up front with this board as its
                    // scripting container; sending later recompiles only scripts that still report
                    // errors.
                    property.Value.CompileScript(this);
                }
            }


            ScreensPort = new ScreensClient(new ScreensClientSettings()
            {
                Ports = [settings.Port]
            });
            ScreensPort.Connect();
        }

        #endregion

        #region "Send Displayboard Modes"

        protected override void SendClock(DateTime now)
        {
            SendTemplate(Settings.ClockTemplate);
        }

        protected override void SendClear()
        {
            SendTemplate(Settings.ClearTemplate);
        }

        protected override void SendText(string text)
        {
            SendTemplate(Settings.TextTemplate);
        }
        protected override void SendCountdown()
        {
            SendTemplate(Settings.CountdownTemplate);
        }

        protected override void SendRuntime()
        {
            SendTemplate(Settings.RuntimeTemplate);
        }

        protected override void SendPassing(PelvaNorPassing passing)
        {
            SendTemplate(Settings.PassingTemplate);
        }
        protected override void SendAnnouncement(PelvaNorPassing passing)
        {
            SendTemplate(Settings.AnnouncementTemplate);
        }

        protected override void SendScrollingPassing()
        {
            // The layout template goes out first, so the panel packets below follow the layout
            // load or update they address.
            SendTemplate(Settings.ScrollingPassingsTemplate);
            SendScrollingPassingBatch();
        }

        protected override void SendLapCounter()
        {
            SendTemplate(Settings.LapCounterTemplate);
        }

        private void SendScrollingPassingBatch()
        {
            var batchPackets = new List<object>();
            // Covers panel indexes 0 through ScrollingPassingsPassingsPanelCount inclusive, so a
            // count of 5 yields six panels: the leader panel 0 plus panels 1 to 5, all sent as one
            // batch.
            for (var i = 0; i <= Settings.ScrollingPassingsPassingsPanelCount; i++)
            {
                SendScrollingPassingBatch(batchPackets, i);
            }
            SendBatch(new BatchPacket()
            {
                Packets = batchPackets
            });
        }


        /// <summary>
        /// Appends the packets for panel i to batchPackets: a Visibility flag for the panel, then,
        /// when the panel has a passing, one packet per usable property of the passing template.
        /// </summary>
        private void SendScrollingPassingBatch(List<object> batchPackets, int i)
        {
            ScribanContext.Add("Index", i);

            // Panel 0 holds the leader passing only when it is not already in ScrollingPassings;
            // panel i above 0 holds the list entry at i - 1, e.g. i = 3 takes the third entry, and
            // gets null when the list is shorter, which hides the panel.
            var passing = (i == 0 ? (!ScrollingPassings.Contains(ScrollingPassingsLeaderPassing) ? ScrollingPassingsLeaderPassing : null) : ScrollingPassings.Skip(i - 1).FirstOrDefault());
            // The {Index} placeholder is replaced by the panel number, so a name such as
            // Panel{Index} becomes Panel3 for i = 3.
            var panelName = Settings.ScrollingPassingsPassingTemplate.PanelName.Replace("{Index}", i.ToString());
            var template = Settings.ScrollingPassingsTemplate;
            var passingTemplate = Settings.ScrollingPassingsPassingTemplate;

            // Visibility is sent for every panel, so a panel with no passing is switched off in
            // the same batch.
            batchPackets.Add(new SetPropertyPacket()
            {
                LayoutName = Settings.ScrollingPassingsTemplate.LayoutName,
                ElementName = panelName,
                PropertyName = "Visibility",
                Value = passing == null ? false : true
            });
            if (passing != null)
            {
                // Exposes the passing to the Scriban context so the property scripts rendered
                // below can read its values.
                ScribanContext.Add("Passing", passing);
                foreach (var property in passingTemplate.Properties)
                {
                    var elementName = property.ElementName?.Replace("{Index}", i.ToString());
                    // A script that failed to compile is retried here; if it still has errors its
                    // value renders as an empty string.
                    if (property.Value.ScribanTemplate.HasErrors)
                        property.Value.CompileScript(null);
                    // Properties missing an element or property name are skipped; the Visibility
                    // packet above is still sent for the panel.
                    if (!property.ElementName.IsNullOrEmpty() && !property.PropertyName.IsNullOrEmpty())
                    {

                        // A property name ending in :Animate becomes a method call on the element,
                        // named without the suffix, e.g. Fade:Animate calls Fade; the rendered
                        // text is split on semicolons into the call's arguments.
                        if (property.PropertyName.EndsWith(":Animate"))
                        {
                            var animationType = templateParser.ParseTemplateAndProcessMatch(property.Value.ScriptText, null);
                            var value = property.Value.ScribanTemplate.HasErrors ? "" : ScribanContext.GetTemplate(animationType).Render();
                            batchPackets.Add(new CallMethodPacket()
                            {
                                LayoutName = template.LayoutName,
                                ElementName = elementName,
                                MethodName = property.PropertyName.Replace(":Animate", ""),
                                Values = value.Split(";")
                            });
                        }
                        else
                        {
                            var scriptText = templateParser.ParseTemplateAndProcessMatch(property.Value.ScriptText, null);
                            var value = property.Value.ScribanTemplate.HasErrors ? "" : ScribanContext.GetTemplate(scriptText).Render();
                            batchPackets.Add(new SetPropertyPacket()
                            {
                                LayoutName = template.LayoutName,
                                ElementName = elementName,
                                PropertyName = property.PropertyName,
                                Value = value
                            });
                        }


                    }
                }
            }
        }
        private void SendBatch(object packet)
        {
            // Sends when the packet is a different object from the last one sent or at least one
            // second has passed since the last send; the same object passed again within a second
            // is dropped.
            if (packet != _lastSent ||
                DateTime.Now.Subtract(_lastSentAt).TotalSeconds >= 1)
            {
                ScreensPort.Send(packet);
                _lastSent = packet;
                _lastSentAt = DateTime.Now;
            }

        }

        #endregion


        #region "Template Parser"
        internal override PelvaNorTemplateParser templateParser { get => _templateParser; set => _templateParser = value; }

        internal override void Dispose()
        {
            ScreensPort.Disconnect(false);
        }

        #endregion


        #region "Send Displayboard Elements"

        /// <summary>
        /// Layout of the most recently sent template; SetProperty and CallMethod address their
        /// packets to it.
        /// </summary>
        private string _lastLayoutName;
        /// <summary>
        /// Non-null only while SendTemplate is collecting packets for one send.
        /// </summary>
        private List<object> _packets;

        private void SendTemplate(ScreensDisplayboardTemplate template)
        {
            // Opens the packet list that SetProperty and CallMethod append to during this send.
            _packets = [];

            // The stored name starts as null, so the first template with a layout name counts as a
            // layout change and is loaded in full.
            var changeLayout = template.LayoutName != _lastLayoutName;
            _lastLayoutName = template.LayoutName;

            // An empty layout name means nothing should show: all layouts are unloaded once on
            // switching to it, and repeat sends with an empty name send nothing.
            if (template.LayoutName.IsNullOrEmpty())
            {
                if (changeLayout)
                {
                    var packet = new UnloadAllLayoutsPacket();
                    SendBatch(packet);
                }
            }
            else
            {
                foreach (var property in template.Properties)
                {
                    if (property.PropertyName.EndsWith(":Animate"))
                    {
                        // Unlike the panel path, rendered animation arguments here are split on
                        // the pipe character.
                        var animationType = templateParser.ParseTemplateAndProcessMatch(property.Value.ScriptText, null);
                        if (property.Value.ScribanTemplate.HasErrors)
                            property.Value.CompileScript(null);
                        var value = property.Value.ScribanTemplate.HasErrors ? "" : ScribanContext.GetTemplate(animationType).Render();

                        _packets.Add(new CallMethodPacket()
                        {
                            LayoutName = template.LayoutName,
                            ElementName = property.ElementName,
                            MethodName = property.PropertyName.Replace(":Animate", ""),
                            Values = value.Split("|")
                        });
                    }
                    else
                    {
                        // The parser's output, not the compiled template, is what Scriban renders;
                        // the compiled template only decides whether the value is blanked.
                        var scriptText = templateParser.ParseTemplateAndProcessMatch(property.Value.ScriptText, null);
                        if (property.Value.ScribanTemplate.HasErrors)
                            property.Value.CompileScript(null);
                        var value = property.Value.ScribanTemplate.HasErrors ? "" : ScribanContext.GetTemplate(scriptText).Render();

                        _packets.Add(new SetPropertyPacket()
                        {
                            LayoutName = template.LayoutName,
                            ElementName = property.ElementName,
                            PropertyName = property.PropertyName,
                            Value = value
                        });
                    }
                }
                // A new layout is loaded with its initial values attached, split into property and
                // method lists; an unchanged layout only receives the collected packets as one
                // batch in their original order.
                if (changeLayout)
                {
                    var packet = new LoadAndShowLayoutPacket()
                    {
                        Filename = template.LayoutName,
                        LayoutName = template.LayoutName,
                        Properties = [.. _packets.OfType<SetPropertyPacket>()],
                        Methods = [.. _packets.OfType<CallMethodPacket>()]
                    };
                    SendBatch(packet);
                }
                else
                {
                    var packet = new BatchPacket()
                    {
                        Packets = _packets
                    };
                    SendBatch(packet);
                }
            }
            // Closing the list turns later SetProperty and CallMethod calls into no-ops until the
            // next send.
            _packets = null;
        }

        public void SetProperty(string elementName, string propertyName, object value)
        {
            // Calls outside SendTemplate are ignored because there is no open packet list.
            if (_packets == null)
                return;
            _packets.Add(new SetPropertyPacket()
            {
                LayoutName = _lastLayoutName,
                ElementName = elementName,
                PropertyName = propertyName,
                Value = value
            });
        }

        public void CallMethod(string elementName, string methodName, params object[] values)
        {
            if (_packets == null)
                return;
            _packets.Add(new CallMethodPacket()
            {
                LayoutName = _lastLayoutName,
                ElementName = elementName,
                MethodName = methodName,
                Values = values
            });
        }

        #endregion



        /// <summary>
        /// Collects every field referenced by any template property script, plus the start field
        /// name, before the base class adds its own; duplicates are not filtered here.
        /// </summary>
        internal override void AddTemplateFields(List<string> fields)
        {
            foreach (var template in AllTemplates)
            {
                foreach (var property in template.Properties)
                {
                    var fieldsInScript = PelvaNorTemplateParser.GetFieldsFromTemplate(property.Value.ScriptText);
                    fields.AddRange(fieldsInScript);
                }

            }
            fields.Add(Settings.PelvaNorStartFieldName);
            base.AddTemplateFields(fields);
        }

        internal void ShowEditTemplateDialog(DisplayboardModes mode)
        {
            var template = SelectTemplate(mode);
            new ScreensDisplayboardEditTemplateWindow(this, template).Show();
        }

        /// <summary>
        /// The per-panel passing template has no mode in SelectTemplate, so it is edited through
        /// its own window.
        /// </summary>
        internal void ShowEditPassingTemplateDialog()
        {
            var template = Settings.ScrollingPassingsPassingTemplate;
            new ScreensDisplayboardEditPassingTemplateWindow(this, template).Show();
        }

        private ScreensDisplayboardTemplate SelectTemplate(DisplayboardModes mode)
        {
            // Timetrial mode uses the announcement template; any mode not listed throws
            // NotSupportedException.
            return mode switch
            {
                DisplayboardModes.Clear => Settings.ClearTemplate,
                DisplayboardModes.Clock => Settings.ClockTemplate,
                DisplayboardModes.Text => Settings.TextTemplate,
                DisplayboardModes.Runtime => Settings.RuntimeTemplate,
                DisplayboardModes.Passings => Settings.PassingTemplate,
                DisplayboardModes.Countdown => Settings.CountdownTemplate,
                DisplayboardModes.Timetrial => Settings.AnnouncementTemplate,
                DisplayboardModes.ScrollingPassings => Settings.ScrollingPassingsTemplate,
                DisplayboardModes.LapCounter => Settings.LapCounterTemplate,
                _ => throw new NotSupportedException()
            };
        }
        public override void OnModeChanged()
        {
            _lastMode = BaseSettings.Mode;
        }
    }
}
