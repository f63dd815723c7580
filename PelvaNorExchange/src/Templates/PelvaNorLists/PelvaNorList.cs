/*
 * Fetches a named list from the event web server and publishes the outcome for binding. GetList
 * builds a query from ListName and the optional ContestId and ResultSelector, and blocks on the
 * HTTP call. It deserializes a successful JSON body into dynamic rows and wraps them, with the
 * status code, in a PelvaNorListResponse. The response is then assigned to Response so that change
 * notification fires. Lists exposes the list catalogue held by the application's API server.
 */
using evdaro.Extensions;
using evdaro.PelvaNor.WebServer.Event;
using evdaro.Wpf;
using PelvaNorExchange.Models;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Serialization;

namespace PelvaNorExchange.Templates.PelvaNorLists
{
    [Serializable]
    public class PelvaNorList : NotifyPropertyChanged
    {
        public string Name { get; set; }

        public string ListName { get; set; }

        /// <summary>
        /// Not persisted: the field is NonSerialized and its Response property is JsonIgnore.
        /// </summary>
        [NonSerialized]
        private PelvaNorListResponse? _response;

        [JsonIgnore]
        public List<Models.PelvaNorList> Lists => ((App)System.Windows.Application.Current).ApiServer.PelvaNorLists;

        public string? ResultSelector { get; set; }

        public int? ContestId { get; set; }

        public int IntervalSeconds { get; set; } = 1;

        [JsonIgnore]
        public DateTime UpdatedAt { get; set; } = DateTime.MinValue;

        [JsonIgnore]
        public PelvaNorListResponse? Response
        {
            get => _response;
            set
            {
                _response = value;
                OnPropertyChanged(nameof(Response));
            }
        }

        /// <summary>
        /// Blocks the calling thread on each async step through Result. When no WPF application is
        /// running it returns early and leaves UpdatedAt and Response unchanged.
        /// </summary>
        public void GetList()
        {
            // Created before the request so that a failed call still publishes a response, with
            // StatusCode left at 0 and List left null.
            PelvaNorListResponse response = new PelvaNorListResponse() { ListName = ListName };

            try
            {

                if (System.Windows.Application.Current == null)
                    return;

                var client = ((App)System.Windows.Application.Current)
                    .ApiServer.GetEventClientAsync(false).Result;

                // Contest is omitted when ContestId is null or 0 or less. ListName "Results" with
                // contest 2 and no selector gives
                // "api/lists/create?lang=en&listname=Results&contest=2&format=JSON".
                var result = client
                .GetAsync(
                    $"api/lists/create?lang=en&listname={Uri.EscapeDataString(ListName ?? "")}" +
                        $"{(ContestId == null || ContestId.Value <= 0 ? "" : "&contest=" + Uri.EscapeDataString(ContestId.ToString()))}" +
                        $"{(ResultSelector.IsNotNullOrEmpty() ? "&SelectorResult=" + Uri.EscapeDataString(ResultSelector ?? "") : "")}" +
                        "&format=JSON").Result;

                var content = result.Content.ReadAsStringAsync().Result;

                response.StatusCode = (int)result.StatusCode;

                if (result.IsSuccessStatusCode)
                {
                    // Reads the body as a JSON array with one ExpandoObject per row, so row fields
                    // need not be known in advance.
                    var expandoObjects = Newtonsoft.Json.JsonConvert.DeserializeObject<ExpandoObject[]>(content);

                    response.List = expandoObjects;
                }
            }
            catch (Exception exc)
            {
                ((App)System.Windows.Application.Current).Log.Log(exc,
                    "Error getting RR12 List " + Name + ": " + exc.Message);
            }

            // Reached after both success and a caught exception, so the timestamps and Response
            // advance even when the request failed.
            UpdatedAt = DateTime.Now;
            
            Response = response;

            // Set after the assignment, so the change notification for UpdatedAt comes from the
            // response that is already current.
            response.UpdatedAt = DateTime.Now;
        }
    }

    public class PelvaNorListResponse : NotifyPropertyChanged
    {
        public string ListName { get; set; }

        public ExpandoObject[] List { get; set; }

        public int StatusCode { get; set; }

        /// <summary>
        /// Only 200 counts as valid. Other 2xx codes still fill List but report as invalid here.
        /// </summary>
        public bool IsValid => StatusCode == 200;

        public ExpandoObject First => List?.FirstOrDefault();

        /// <summary>
        /// 0 when List is null, as after a failed request.
        /// </summary>
        public int ListCount => List?.Length ?? 0;

        private DateTime updatedAt;
        public DateTime UpdatedAt
        {
            get => updatedAt;
            set
            {
                // An equal value raises no change notification.
                if (value.Equals(updatedAt)) return;
                updatedAt = value;
                OnPropertyChanged(nameof(UpdatedAt));
            }
        }

        public string SummaryString
        {
            get
            {
                // Status 200 with 12 rows gives "200 (12x)". Any other status gives only the code,
                // for example "404".
                if (IsValid)
                    return $"{StatusCode} ({List.Length}x" +
                        $")";
                return $"{StatusCode}";
            }
        }
    }
}
