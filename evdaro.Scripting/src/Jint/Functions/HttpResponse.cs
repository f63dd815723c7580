/*
 * Result that BaseFunctions.HttpGet gives scripts; Body and JsonValue are filled only on a success
 * status, and JsonValue stays null when the body does not parse as JSON.
 */
using System;
using System.Text.Json;

namespace evdaro.Scripting.Jint.Functions
{
    public class HttpResponse
    {
        public string Url { get; set; } = null!;
        public string? Body { get; set; }
        public JsonDocument JsonValue { get; set; } = null!;
        public int StatusCode { get; set; }
        public bool IsSuccessStatusCode { get; set; }
        public TimeSpan Duration { get; set; }
    }
}
