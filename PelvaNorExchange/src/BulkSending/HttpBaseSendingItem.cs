/*
 * An abstract sending item for HTTP templates that adds only a target Url, empty by default, to
 * BaseSendingItem. Its typed constructor takes an HttpPostTemplate and a field model and passes
 * both to the base.
 */
using evdaro.PelvaNor.WebServer.Event;
using PelvaNorExchange.Communication;
using PelvaNorExchange.Templates;
using System;
using ScribanTemplate = Scriban.Template;

namespace PelvaNorExchange.BulkSending
{
    [Serializable]
    public abstract class HttpBaseSendingItem : BaseSendingItem
    {
        public string Url { get; set; } = "";

        public HttpBaseSendingItem()
        {

        }

        public HttpBaseSendingItem(HttpPostTemplate template, FieldModel item)
            : base(template, item)
        {
            
        }
    }
}
