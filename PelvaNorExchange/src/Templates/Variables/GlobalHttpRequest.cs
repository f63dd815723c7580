/*
 * Describes a named HTTP GET whose JSON result scripts can read, and performs it on demand.
 * GetList fetches Url through the app's event client, blocking on each task, parses the body into
 * ExpandoObject data and stores the outcome as a new GlobalHttpRequestResponse; the Response
 * setter then notifies bindings. Only Name, Url and IntervalSeconds reach System.Text.Json, while
 * the last response and its time live in memory.
 */
using System;
using System.Dynamic;
using System.Linq;
using System.Text.Json.Serialization;
using evdaro.Wpf;
using PelvaNorExchange.Models;

namespace PelvaNorExchange.Templates.Variables; 

[Serializable]
public class GlobalHttpRequest : NotifyPropertyChanged {
    public string Name { get; set; }
    public string Url { get; set; }

    /// <summary>
    /// Stored and serialized; GetList itself consults neither this nor UpdatedAt.
    /// </summary>
    public int IntervalSeconds { get; set; } = 1;

    /// <summary>
    /// Starts at DateTime.MinValue, so before the first GetList it reads as older than any real
    /// time.
    /// </summary>
    [JsonIgnore]
    public DateTime UpdatedAt { get; set; } = DateTime.MinValue;

    [JsonIgnore]
    public System.Collections.Generic.List<PelvaNorList> Lists => (System.Windows.Application.Current as App).ApiServer.PelvaNorLists;

    [NonSerialized] GlobalHttpRequestResponse _response;

    [JsonIgnore]
    public GlobalHttpRequestResponse Response {
        get => _response;
        set {
            _response = value;
            OnPropertyChanged(nameof(Response));
        }
    }

    public void GetList() {
        GlobalHttpRequestResponse requestResponse = new GlobalHttpRequestResponse() { Url = this.Url, Name = Name };
        try {
            // This return happens inside the try, so UpdatedAt and Response keep their previous
            // values.
            if (System.Windows.Application.Current == null) {
                return;
            }
            // Each .Result waits synchronously, so the calling thread is held for the whole
            // request. A failing task rethrows as an AggregateException, which the outer catch
            // logs.
            var eventClient = (System.Windows.Application.Current as App).ApiServer.GetEventClientAsync(false).Result;
            var response = eventClient.GetAsync(Url).Result;
            var content = response.Content.ReadAsStringAsync().Result;

            // The status is stored before the body is parsed, so a failed parse still leaves it
            // set with Data null.
            requestResponse.StatusCode = (int)response.StatusCode;
            if (response.IsSuccessStatusCode) {
                try {
                    // A JSON object parses into one ExpandoObject. A top-level array makes this
                    // call throw, and the retry reads it as ExpandoObject[]; if that fails too,
                    // the outer catch logs it.
                    var dserJson = Newtonsoft.Json.JsonConvert.DeserializeObject<ExpandoObject>(content);
                    requestResponse.Data = dserJson;
                }
                catch (Exception) {
                    var dserJson = Newtonsoft.Json.JsonConvert.DeserializeObject<ExpandoObject[]>(content);
                    requestResponse.Data = dserJson;
                }
            }
        }
        catch (Exception e) {
            (System.Windows.Application.Current as App).Log.Log(e, "Error HTTP GET " + Name + ": " + e.Message);
        }
        // Reached after success, after a non-success status, or after a logged exception, so an
        // error still publishes a response, with StatusCode 0 if no reply arrived.
        UpdatedAt = DateTime.Now;
        // Response is assigned before its own UpdatedAt, so handlers of this change see the
        // response's UpdatedAt still at its default.
        Response = requestResponse;
        requestResponse.UpdatedAt = DateTime.Now;
    }
}

public class GlobalHttpRequestResponse : NotifyPropertyChanged {
    public string Name { get; set; }
    public string Url { get; set; }
    public object Data { get; set; }
    public int StatusCode { get; set; }

    /// <summary>
    /// True only for status 200; for example, 204 counts as not valid.
    /// </summary>
    public bool IsValid {
        get {
            return StatusCode == 200;
        }
    }

    /// <summary>
    /// Data is an IEnumerable&lt;ExpandoObject&gt; only when the body was an array. For an object
    /// or no data, First is null and ListCount is 0.
    /// </summary>
    public ExpandoObject First {
        get {
            return (Data as System.Collections.Generic.IEnumerable<ExpandoObject>)?.FirstOrDefault();
        }
    }
    public int ListCount {
        get {
            return (Data as System.Collections.Generic.IEnumerable<ExpandoObject>)?.Count() ?? 0;
        }
    }

    DateTime _updatedAt;

    public DateTime UpdatedAt {
        get => _updatedAt;
        set {
            // Skips the notification when the time is unchanged.
            if (value.Equals(_updatedAt)) {
                return;
            }
            _updatedAt = value;
            OnPropertyChanged(nameof(UpdatedAt));
        }
    }

    public string SummaryString {
        get {
            if(IsValid) {
                return $"{StatusCode}";
            } else {
                return $"{StatusCode}";
            }
        }
    }
}
