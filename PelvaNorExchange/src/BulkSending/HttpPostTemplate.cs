/*
 * Configures an HTTP request whose URL, body and headers are Scriban scripts, and turns records
 * into HttpPostSendingItem entries. RefreshAsync rebuilds the item list from an API server field
 * query, while SendPassingAsync renders and sends a single item for one passing. Each script is
 * rendered in two stages: the template parser first substitutes field placeholders from the
 * record, then the result is compiled and rendered in the shared Scriban context.
 * AddTemplateFields tells the query which fields the scripts use.
 */
using evdaro.Extensions;
using evdaro.PelvaNor.WebServer.Event;
using evdaro.Scriban;
using Newtonsoft.Json.Linq;
using PelvaNorExchange.Models;
using PelvaNorExchange.Templates;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;

namespace PelvaNorExchange.BulkSending
{
    [Serializable]
    public class HttpPostTemplate : HttpBaseTemplate
    {
        public override string DisplayName => $"HTTP {Method}";
        /// <summary>
        /// Counts items whose send succeeded against all listed items, for example "3 of 5 sent".
        /// </summary>
        public override string InformationString => $"{Items.Count(i => i.IsSuccess)} of {Items.Count} sent";

        public ScribanScript BodyTemplate { get; set; } = new();

        public string ContentTypeHeader { get; set; } = "application/json";
        public string Encoding { get; set; } = "UTF-8";

        public HttpPostTemplate() : base()
        {
            
        }

        public HttpPostTemplate(BulkSender exporterSender) : base(exporterSender)
        {
            // Only this constructor compiles the scripts. The parameterless one, used by Clone,
            // relies on an explicit InitializeScribanScripts call.
            InitializeScribanScripts();
        }

        internal override void AddTemplateFields(List<string> fields)
        {
            // Collects field names from the URL, body and headers scripts before the base class
            // adds its own. RefreshAsync removes empty and duplicate names afterwards.
            foreach (string templateText in new[] { UrlTemplate.ScriptText, BodyTemplate.ScriptText, Headers.ScriptText })
            {
                fields.AddRange(PelvaNorTemplateParser.GetFieldsFromTemplate(templateText));
            }

            base.AddTemplateFields(fields);
        }

        protected override async Task SendPassingAsync(PelvaNorPassing passing)
        {
            UpdateScriptingContext();
            HttpPostSendingItem item = new(this, passing);

            // Placeholders are first replaced from the passing's fields, then the resulting text
            // is compiled and rendered. The body and headers repeat this pattern.
            string urlTemplate = _templateParser.ParseTemplateAndProcessMatch(UrlTemplate.ScriptText, item.Fields);
            ScribanTemplate url = ScribanContext.GetTemplate(urlTemplate);
            item.Url = url.Render();

            string bodyTemplate = _templateParser.ParseTemplateAndProcessMatch(BodyTemplate.ScriptText, item.Fields);
            ScribanTemplate body = ScribanContext.GetTemplate(bodyTemplate);
            item.Body = body.Render();

            string headersTemplate = _templateParser.ParseTemplateAndProcessMatch(Headers.ScriptText, item.Fields);
            ScribanTemplate headers = ScribanContext.GetTemplate(headersTemplate);
            item.Headers = headers.Render();

            // The item is added through the application dispatcher, and the call waits for that
            // before sending. The item is therefore already listed while its request is in flight.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Items.Add(item);
            });
            await item.SendAsync();
        }

        public override async Task RefreshAsync()
        {
            UpdateScriptingContext();

            // The list is emptied on every refresh and refilled only when the template is manually
            // triggered or its interval is enabled; otherwise it stays empty.
            Items.Clear();

            if (IsManualTriggered || IntervalEnabled)
            {
                // "bib" is always requested alongside the script fields, and the combined list is
                // passed with FilterExpression.
                List<string> fields = new() { "bib" };
                AddTemplateFields(fields);
                IEnumerable<FieldModel> results = await ((Application.Current as App)!.ApiServer.GetFieldsAsync(PelvaNorTemplateParser.RemoveEmptyOrDuplicate(fields), FilterExpression));
                foreach (FieldModel item in results)
                {
                    HttpPostSendingItem sendingItem = new(this, item);

                    string urlTemplate = _templateParser.ParseTemplateAndProcessMatch(UrlTemplate.ScriptText, item.Fields);
                    ScribanTemplate url = ScribanContext.GetTemplate(urlTemplate);
                    sendingItem.Url = url.Render();

                    string bodyTemplate = _templateParser.ParseTemplateAndProcessMatch(BodyTemplate.ScriptText, item.Fields);
                    ScribanTemplate body = ScribanContext.GetTemplate(bodyTemplate);
                    sendingItem.Body = body.Render();

                    string headersTemplate = _templateParser.ParseTemplateAndProcessMatch(Headers.ScriptText, item.Fields);
                    ScribanTemplate headers = ScribanContext.GetTemplate(headersTemplate);
                    sendingItem.Headers = headers.Render();

                    // Items built here are only listed, not sent.
                    Items.Add(sendingItem);
                }
            }
        }

        internal override BaseTemplate Clone()
        {
            // The copy gets the next order and a " Duplicated" name suffix; the other settings are
            // copied as they are.
            HttpPostTemplate template = new HttpPostTemplate()
            {
                Order = Order + 1,
                Name = Name + " Duplicated",
                Method = Method,
                CheckField = CheckField,
                ResultField = ResultField,
                FilterExpression = FilterExpression,
                TimingPointName = TimingPointName,
                TimingPointFilter = TimingPointFilter,
                AllowOnlyOnePassingForSameBib = AllowOnlyOnePassingForSameBib,
                ContentTypeHeader = ContentTypeHeader,
                DisplayExpression = DisplayExpression,
                BasicAuthenticationUsername = BasicAuthenticationUsername,
                BasicAuthenticationPassword = BasicAuthenticationPassword,
                Encoding = Encoding,
                Interval = Interval,
                IsManualTriggered = IsManualTriggered,
                IsPassingTriggered = IsPassingTriggered,
                IntervalEnabled = IntervalEnabled
            };
            // New ScribanScript objects carry only the script text, so the copy shares no script
            // instances with this template and is compiled against itself below.
            template.UrlTemplate = new ScribanScript()
            {
                ScriptText = UrlTemplate.ScriptText
            };
            template.BodyTemplate = new ScribanScript()
            {
                ScriptText = BodyTemplate.ScriptText
            };
            template.Headers = new ScribanScript()
            {
                ScriptText = Headers.ScriptText
            };

            template.InitializeScribanScripts();
            return template;
        }

        public override void InitializeScribanScripts()
        {
            UrlTemplate.CompileScript(this);
            BodyTemplate.CompileScript(this);
            Headers.CompileScript(this);
        }
    }
}
