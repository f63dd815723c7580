/*
 * Holds one rendered HTTP request for a single record and sends it. The owning HttpPostTemplate
 * fills Url, Body and Headers first. SendAsync then reads the method, encoding, content type and
 * basic authentication from that template. A send moves State from Sending to Success or Error and
 * stores the status and response text in Result. It may also write back to the record's check and
 * result fields through the API server, and it stamps timing on both the item and the template.
 */
using evdaro.Extensions;
using evdaro.PelvaNor.WebServer.Event;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Windows;

namespace PelvaNorExchange.BulkSending
{
    [Serializable]
    public class HttpPostSendingItem : HttpBaseSendingItem
    {
        public string Url { get; set; } = "";

        public string Body { get; set; } = "";

        public string Headers { get; set; } = "";

        public HttpPostSendingItem() : base()
        {
            
        }

        public HttpPostSendingItem(HttpPostTemplate template, FieldModel item) : base(template, item)
        {
            
        }

        /// <summary>
        /// Builds the item's display text: sent time, URL, payload and response, with a blank line
        /// between each block.
        /// </summary>
        internal override string GetInformationString()
        {
            return string.Join(Environment.NewLine + Environment.NewLine,
                $"Sent at: {SentAt}",
                $"URL: {Url}",
                $"Payload: {Body}",
                $"Response: {Result}");
        }

        internal override async Task SendAsync()
        {
            HttpPostTemplate httpPostTemplate = (Template as HttpPostTemplate)!;

            // The whole request runs on a thread pool task. SentAt and State are set first, so the
            // start time and Sending state exist even if building the request throws.
            await Task.Run(async () =>
            {
                SentAt = DateTime.Now;
                State = SendingStates.Sending;
                this.Result = "";
                try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        // Basic authentication is added only when both the username and the
                        // password are non-empty. For user "a" and password "b", the header is
                        // "Basic " followed by the Base64 of the UTF-8 bytes of "a:b".
                        if (!(httpPostTemplate.BasicAuthenticationPassword.IsNullOrEmpty()) && !(httpPostTemplate.BasicAuthenticationUsername.IsNullOrEmpty()))
                        {
                            client.DefaultRequestHeaders.Add("Authorization",
                                "Basic " + System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(httpPostTemplate.BasicAuthenticationUsername + ":" + httpPostTemplate.BasicAuthenticationPassword)));
                        }

                        // The encoding is looked up by the name stored on the template, so an
                        // unknown name throws and the catch block records an Error.
                        StringContent content = new StringContent(Body, Encoding.GetEncoding(httpPostTemplate.Encoding), httpPostTemplate.ContentTypeHeader);
                        if (!Headers.IsNullOrEmpty())
                        {
                            // Headers holds one "Name: value" per line, and lines without a colon
                            // are skipped. With CRLF line ends, the Trim on the value removes the
                            // trailing carriage return.
                            foreach (string line in Headers.Split("\n", StringSplitOptions.RemoveEmptyEntries))
                            {
                                int formatIndex = line.IndexOf(":");
                                if (formatIndex >= 0)
                                {
                                    string key = line.Substring(0, formatIndex);
                                    // The text after the colon is split on commas into separate
                                    // values: "Accept: text/plain" gives key "Accept" and the
                                    // single value "text/plain".
                                    string[] values = line.Substring(formatIndex + 1).Trim().Split(",", StringSplitOptions.RemoveEmptyEntries);
                                    // Content headers such as Content-Type belong to the body and
                                    // replace what it set; the others go on the request.
                                    if (key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                                    {
                                        content.Headers.Remove(key);
                                        content.Headers.Add(key, values);
                                    }
                                    else
                                        client.DefaultRequestHeaders.Add(key, values);
                                }
                            }
                        }
                        HttpResponseMessage response;
                        // The method is matched case-insensitively. GET and DELETE send no body,
                        // and any other name, including an empty one, falls through to POST.
                        if(httpPostTemplate.Method.Equals("GET", StringComparison.CurrentCultureIgnoreCase))
                        {
                            response = await client.GetAsync(new Uri(Url));
                        }
                        else if(httpPostTemplate.Method.Equals("PUT", StringComparison.CurrentCultureIgnoreCase))
                        {
                            response = await client.PutAsync(new Uri(Url), content);
                        }
                        else if(httpPostTemplate.Method.Equals("PATCH", StringComparison.CurrentCultureIgnoreCase))
                        {
                            response = await client.PatchAsync(new Uri(Url), content);
                        }
                        else if (httpPostTemplate.Method.Equals("DELETE", StringComparison.CurrentCultureIgnoreCase))
                        {
                            response = await client.DeleteAsync(new Uri(Url));
                        }
                        else
                        {
                            response = await client.PostAsync(new Uri(Url), content);
                        }
                        // The response body is read on both success and failure, so Result always
                        // holds the status code line followed by the server's text.
                        string responseString = await response.Content.ReadAsStringAsync();
                        if (response.IsSuccessStatusCode)
                        {
                            this.State = SendingStates.Success;
                            this.Result = $"{response.StatusCode}\n{responseString}";

                            // The check field is set to "true" only after a successful status.
                            // CheckFieldValue follows only when the API server reports that the
                            // write succeeded.
                            if (!Template.CheckField.IsNullOrEmpty())
                            {
                                if (await ((Application.Current as App)!.ApiServer.SetFieldAsync(Bib, Template.CheckField!, "true")))
                                {
                                    this.CheckFieldValue = true;
                                }
                            }
                        }
                        else
                        {
                            this.State = SendingStates.Error;
                            this.Result = $"{response.StatusCode}\n{responseString}";
                        }

                        // The result field receives Result after both success and error responses,
                        // but not when an exception was caught.
                        if (!Template.ResultField.IsNullOrEmpty())
                        {
                            await ((Application.Current as App)!.ApiServer.SetFieldAsync(Bib, Template.ResultField!, Result));
                        }
                    }
                }
                catch (Exception e)
                {
                    (Application.Current as App)?.Log.Log(e, "Exception POSTing");
                    this.State = SendingStates.Error;
                    this.Result = e.Message ?? "";
                }
                // This runs after both the try and the catch, so the duration and the template's
                // last sent time are updated however the send ended. The property change refreshes
                // the template's sent count.
                SendDuration = DateTime.Now.Subtract(SentAt.Value);
                Template._lastTimeSent = DateTime.Now;
                Template.OnPropertyChanged("InformationString");
            });
        }
    }
}
