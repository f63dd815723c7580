/*
 * An abstract base for HTTP templates. It holds Scriban scripts for the URL and headers, optional
 * basic-authentication credentials and the HTTP method, which defaults to POST.
 */
using Scriban;
using Scriban.Parsing;
using evdaro.PelvaNor.WebServer.Event;
using PelvaNorExchange.Communication;
using PelvaNorExchange.Templates;
using System;
using System.Net.Http;
using evdaro.Extensions;
using ScribanTemplate = Scriban.Template;

namespace PelvaNorExchange.BulkSending
{
    [Serializable]
    public abstract class HttpBaseTemplate : BaseTemplate
    {
        /// <summary>
        /// Both scripts start as new instances, so they are not null unless a caller assigns null.
        /// </summary>
        public ScribanScript UrlTemplate { get; set; } = new();
        public ScribanScript Headers { get; set; } = new();

        public string BasicAuthenticationUsername { get; set; }
        public string BasicAuthenticationPassword { get; set; }

        private string _method = "POST";

        public string Method
        {
            get { return _method; }
            set
            {
                // There is no equality check, so every assignment raises both notifications, even
                // when the value is unchanged. DisplayName is notified as well, so its bindings
                // refresh when the method changes.
                _method = value;
                OnPropertyChanged("Method");
                OnPropertyChanged("DisplayName");
            }
        }

        public HttpBaseTemplate()
        {

        }

        public HttpBaseTemplate(BulkSender exporterSender) : base(exporterSender)
        {

        }

    }
}
