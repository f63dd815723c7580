using System;
using System.Diagnostics;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace evdaro.Scripting.Jint.Functions
{
    public class BaseFunctions
    {
        /// <summary>
        /// Returns the timer so the script can keep it and call Destroy to stop it.
        /// </summary>
        public static JsTimer StartTimer(int delay, int interval, Action callback) 
        {
            return new JsTimer(delay, interval, callback);
        }

        /// <summary>
        /// Blocks the calling thread until the whole body has been read. A malformed URL throws
        /// from the Uri constructor and is not caught here.
        /// </summary>
        public static HttpResponse HttpGet(string url)
        {
            var sw = Stopwatch.StartNew();
            var response = new HttpResponse() { Url = url };

            using var client = new HttpClient();
            var result = client.GetAsync(new Uri(url)).Result;
            var responseContent = result.Content.ReadAsStringAsync().Result;

            response.StatusCode = (int)result.StatusCode;
           
            if(result.IsSuccessStatusCode)
            {
                response.IsSuccessStatusCode = true;
                response.Body = responseContent;
                
                try
                {
                    // A body that is not JSON leaves JsonValue unset; Body still holds the raw
                    // text.
                    response.JsonValue = JsonDocument.Parse(responseContent);                    
                }
                catch (Exception)
                {
                    
                }
            }
            else
            {
                // Body and JsonValue stay unset for non-success status codes.
                response.IsSuccessStatusCode = false;
            }

            response.Duration = sw.Elapsed;

            return response;
        }

        /// <summary>
        /// Runs the callback on a thread-pool thread: first after the delay, then after each
        /// interval.
        /// </summary>
        public class JsTimer
        {
            private Task _task;
            private readonly CancellationTokenSource _cancellationTokenSource;

            public JsTimer(int delay, int interval, Action callback)
            {
                // Enforces a 100 ms floor; an interval of 20 becomes 100.
                interval = interval < 100 ? 100 : interval; // <-- minimum interval is 100ms

                _cancellationTokenSource = new CancellationTokenSource();

                _task = Task.Run(async () =>
                {
                    if (delay > 0)
                        await Task.Delay(delay);

                    // Cancellation is checked only between iterations, so one more callback may
                    // run after Destroy is called.
                    while (!_cancellationTokenSource.IsCancellationRequested)
                    {
                        callback();
                        await Task.Delay(interval);
                    }                    
                });
            }

            public void Destroy()
            {
                _cancellationTokenSource.Cancel();
                // Waits at most one second for the loop to end, then returns regardless.
                _task.Wait(1000);
            }
        }
    }
}
