using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Jint;
using Jint.Native.Function;

namespace evdaro.Scripting.Jint.Functions
{
    public class BaseFunctions
    {
        /// <summary>
        /// Returns the timer so the script can keep it and call Destroy to stop it.
        /// </summary>
        public static JsTimer StartTimer(int delay, int interval, Function callback) 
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
        /// interval. The callback holds its engine's lock, the one JintScript takes while it uses
        /// the engine, so the two never run in the engine at once.
        /// </summary>
        public class JsTimer
        {
            // The timers not yet destroyed, so a script's stop or reset can end those of its engine.
            private static readonly List<JsTimer> _timers = new();
            private Task _task;
            private readonly CancellationTokenSource _cancellationTokenSource;
            private readonly Engine _engine;

            public JsTimer(int delay, int interval, Function callback)
            {
                // Enforces a 100 ms floor; an interval of 20 becomes 100.
                interval = interval < 100 ? 100 : interval; // <-- minimum interval is 100ms

                _cancellationTokenSource = new CancellationTokenSource();
                _engine = callback.Engine;
                lock (_timers)
                    _timers.Add(this);

                _task = Task.Run(async () =>
                {
                    if (delay > 0)
                        await Task.Delay(delay);

                    // Cancellation is checked again under the lock, so no callback starts after
                    // Destroy; one already running is waited for by Destroy.
                    while (!_cancellationTokenSource.IsCancellationRequested)
                    {
                        lock (_engine)
                        {
                            try
                            {
                                if (!_cancellationTokenSource.IsCancellationRequested)
                                    callback.Call();
                            }
                            catch (Exception ex)
                            {
                                // An error is logged and the timer goes on with the next interval.
                                Logging.Logging.Default?.Log(ex, "Exception in timer callback: " + ex.Message);
                            }
                        }
                        await Task.Delay(interval);
                    }                    
                });
            }

            public void Destroy()
            {
                lock (_timers)
                    _timers.Remove(this);
                _cancellationTokenSource.Cancel();
                // Waits at most one second for the loop to end, then returns regardless.
                _task.Wait(1000);
            }

            /// <summary>
            /// Ends every timer whose callback belongs to the engine.
            /// </summary>
            public static void Destroy(Engine engine)
            {
                List<JsTimer> timers;
                lock (_timers)
                    timers = _timers.FindAll(t => t._engine == engine);
                timers.ForEach(t => t.Destroy());
            }
        }
    }
}
