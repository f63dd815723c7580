/*
 * Connects to a Ubidium timing device over gRPC and turns what it sends into the program's common
 * timing events. Connect opens a channel, starts a live passing stream and a status stream, sends
 * one request on each and starts one background reader per stream. Each reader raises the raw
 * Ubidium event for every message, and the passing reader also raises a PassingEventArgs or
 * ImpulseEventArgs, chosen by the passing's kind. The shared CancellationTokenSource ties both
 * readers to one connection: Disconnect cancels it, completes both request streams and reports
 * Disconnected, and a reader whose stream fails or ends calls Disconnect itself. Toggling
 * Settings.Enabled drives Connect and Disconnect.
 */
using evdaro.Logging;
using Google.Protobuf;
using Google.Protobuf.Reflection;
using Grpc.Net.Client;
using PelvaNor.Ubidium;
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace evdaro.Communication.Timing.Pelvanor
{
    /// <summary>
    /// Only Enabled and Hostname raise PropertyChanged, so changes to Port or to the default
    /// channels are not announced. Those changes take effect on the next Connect, because Url is
    /// built fresh each time it is read.
    /// </summary>
    public class PelvanorUbidiumTimingSettings : ITimingSettings
    {
        string hostname = "IpOfUbidiumDevice";

        bool enabled = true;

        public bool Enabled
        {
            get => enabled;
            set
            {
                // The value is stored before the event is raised, because PelvanorUbidium's
                // handler reads Enabled back to choose between Connect and Disconnect.
                enabled = value;
                OnPropertyChanged();
            }
        }

        public string Hostname
        {
            get => hostname;
            set
            {
                hostname = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// The default of 443 goes with the fixed https scheme in Url.
        /// </summary>
        public int Port { get; set; } = 443;

        public string Url => "https://" + Hostname + ":" + Port;


        /// <summary>
        /// These are the fallback channel names passed to the channel lookups, the first for active
        /// passings and the second for markers. Both are empty by default.
        /// </summary>
        public string DefaultPassingChannel { get; set; } = "";
        public string DefaultImpulseChannel { get; set; } = "";

        public string DisplayName => "Ubidium";



        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propertyName with the calling property's name, which is what
        /// Settings_PropertyChanged compares against nameof(Settings.Enabled).
        /// </summary>
        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString()
        {
            // Returns an empty string rather than null when no hostname is set, and InfoString
            // embeds this text.
            return Hostname ?? "";
        }
    }

    /// <summary>
    /// Carries the device's passing exactly as received, without conversion, for listeners of
    /// UbidiumPassingReceived.
    /// </summary>
    public class UbidiumPassingEventArgs : EventArgs
    {
        public global::PelvaNor.Ubidium.Passing Passing { get; set; }
    }

    public class UbidiumStatusEventArgs : EventArgs
    {
        public global::PelvaNor.Ubidium.Status Status { get; set; }
    }

    public class PelvanorUbidium : ITiming
    {
        public bool SupportsFlanke => false;

        public PelvanorUbidiumTimingSettings Settings { get; set; }



        /// <summary>
        /// Each Connect replaces both duplex calls, and Disconnect completes them without resetting
        /// them. The readers read these fields on every iteration, so after a reconnect only their
        /// own cancelled token keeps an old reader from continuing on the new streams.
        /// </summary>
        private Grpc.Core.AsyncDuplexStreamingCall<global::PelvaNor.Ubidium.PassingRequest, global::PelvaNor.Ubidium.PassingResponse>? passingsRequestStream;
        private Grpc.Core.AsyncDuplexStreamingCall<global::PelvaNor.Ubidium.StatusRequest, global::PelvaNor.Ubidium.StatusResponse>? statusRequestStream;

        /// <summary>
        /// cts is null before the first Connect and after each Disconnect. Disconnect uses that as
        /// its guard, so a second call, such as one from the other reader, does nothing beyond
        /// logging.
        /// </summary>
        CancellationTokenSource cts;


        ConnectionState connectionState = ConnectionState.Disconnected;
        /// <summary>
        /// State is written both by OnConnectionStateChanged and directly through this public
        /// setter, but a direct write raises no event.
        /// </summary>
        public ConnectionState ConnectionState { get => connectionState; set => connectionState = value; }

        public PelvanorUbidium(PelvanorUbidiumTimingSettings settings)
        {
            this.Settings = settings;
            // This class never removes the subscription, so the instance follows Enabled for as
            // long as the settings object raises events.
            this.Settings.PropertyChanged += Settings_PropertyChanged;
        }

        private void Settings_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only Enabled matters here, so a Hostname change does not reconnect.
            if (e.PropertyName == nameof(Settings.Enabled))
            {
                if (Settings.Enabled)
                    Connect();
                else
                    Disconnect();
            }
        }



        public void Connect()
        {
            // Connect also runs when Enabled becomes true. While the device is disabled it returns
            // without even a state change.
            if (!Settings.Enabled)
                return;

            Logging.Logging.Default?.Log("Connecting Ubidium @ " + this.Settings.Url);

            var deviceUrl = Settings.Url;

            // Connecting is reported before any network work, and Connected follows only when the
            // first message arrives on either stream.
            OnConnectionStateChanged(ConnectionState.Connecting);

            try
            {

                var httpHandler = new HttpClientHandler();
                httpHandler.ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator;

                // Each Connect builds a new channel and client. Neither is kept in a field; only
                // the two calls opened from them are.
                var channel = GrpcChannel.ForAddress(deviceUrl, new GrpcChannelOptions
                {
                    HttpHandler = httpHandler
                });

                var client = new global::PelvaNor.Ubidium.TimingSystem.TimingSystemClient(channel);


                // Opening the calls does not wait for the device. A failure to reach it shows up
                // when a reader's MoveNext throws, which leads to Disconnect(false).
                passingsRequestStream = client.OpenPassingStream();
                statusRequestStream = client.OpenStatusStream();

                cts = new CancellationTokenSource();
                // Each connection's readers keep its own token, so a reader of a connection that was
                // closed for a reconnect does not see the new one's.
                var cancellationToken = cts.Token;

                // periodically request status stream
                _ = statusRequestStream.RequestStream.WriteAsync(new StatusRequest
                {
                    Get = new global::PelvaNor.Ubidium.CmdGetStatus
                    {
                        // The write task is discarded, not awaited, so Connect returns before the
                        // request is sent. The 10 s PushTime is converted from a TimeSpan.
                        Continue = true,
                        PushTime = Google.Protobuf.WellKnownTypes.Duration.FromTimeSpan(TimeSpan.FromSeconds(10))
                    },

                });


                // request passing stream
                _ = passingsRequestStream.RequestStream.WriteAsync(new PassingRequest
                {
                    Get = new global::PelvaNor.Ubidium.CmdGetPassings
                    {
                        // Unlike RequestPassings, which asks from BeginningOfCurrentFile to
                        // CurrentlyExisting, this request leaves the stream open. That is why this
                        // reader treats an end of stream as a lost connection.
                        StartRef = global::PelvaNor.Ubidium.CmdGetPassings.Types.StartReference.Now,
                        EndRef = global::PelvaNor.Ubidium.CmdGetPassings.Types.EndReference.UntilStopped,
                    },

                });


                // read passings
                _ = Task.Run(async () =>
                {

                    // Every exception lands in the catch below, including the EndOfStreamException
                    // and a MoveNext cancelled by the token. Only an uncancelled token turns it
                    // into a Disconnect, so a deliberate Disconnect is not reported twice.
                    try
                    {
                        string deviceID = "";

                        while (!cancellationToken.IsCancellationRequested)
                        {
                            // new data available; the device closing the stream ends the connection as a lost one does
                            if (!await passingsRequestStream.ResponseStream.MoveNext(cancellationToken))
                                throw new EndOfStreamException();
                            // Disconnect may cancel while MoveNext is completing, and this check
                            // drops a message that arrived after that.
                            if (cancellationToken.IsCancellationRequested)
                                break;

                            // Checking first means Connected is raised once per connection, on the
                            // first message of either stream, and not for every passing. It is
                            // raised on this thread-pool thread, not on the caller's.
                            if (ConnectionState != ConnectionState.Connected)
                                OnConnectionStateChanged(ConnectionState.Connected);

                            
                            PassingResponse response = passingsRequestStream.ResponseStream.Current;

                            if (string.IsNullOrEmpty(deviceID))
                                deviceID = (await passingsRequestStream.ResponseHeadersAsync)?.Get("device-id").Value;

                            // The raw passing is raised before conversion, so raw listeners also
                            // receive passings whose kind matches none of the cases below.
                            OnUbidiumPassingReceived(response.Passing);


                            // Passive and active passings become PassingEventArgs carrying the
                            // transponder id and GetTime's rounded timestamp, and markers become
                            // impulses. Any other DataCase raises nothing further.
                            switch (response.Passing.DataCase)
                            {
                                // Passive detections always go to channel "F" and never use the
                                // channel lookup or DefaultPassingChannel.
                                case Passing.DataOneofCase.Passive:
                                    {
                                        var e = new PassingEventArgs(response.Passing.Transponder.Id, GetTime(response.Passing.Time))
                                        {
                                            Channel = "F"
                                        };
                                        OnPassingReceived(e);
                                        break;
                                    }
                                case Passing.DataOneofCase.Active:
                                    {
                                        // The device's channel and loop id are passed to the
                                        // lookup as strings, with DefaultPassingChannel as the
                                        // third argument.
                                        var e = new PassingEventArgs(response.Passing.Transponder.Id, GetTime(response.Passing.Time))
                                        {
                                            IsStoredDetection = false,
                                            Channel = PelvaNor.GetPassingsChannel(response.Passing.Active.Channel.ToString(), response.Passing.Active.LoopId.ToString(), Settings.DefaultPassingChannel)
                                        };
                                        OnPassingReceived(e);
                                        break;
                                    }
                                case Passing.DataOneofCase.Marker:
                                    {
                                        // A marker becomes an ImpulseEventArgs with only a time
                                        // and a channel. Its channel is looked up the same way as
                                        // for active passings, but with DefaultImpulseChannel.
                                        var e = new ImpulseEventArgs()
                                        {
                                            Timestamp = GetTime(response.Passing.Time),
                                            Channel = PelvaNor.GetMarkerChannel(response.Passing.Marker.Channel.ToString(), response.Passing.Marker.LoopId.ToString(), Settings.DefaultImpulseChannel)
                                        };
                                        OnImpulseReceived(e);
                                        break;
                                    }
                            }



                            // Every passing is also written to the console, whatever its kind.
                            Console.WriteLine(response.Passing.ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        // A cancelled token means Disconnect has already run for this connection,
                        // so no second Disconnect is made.
                        if (!cancellationToken.IsCancellationRequested)
                        {
                            Disconnect(false);
                        }
                    }

                });


                // read state
                _ = Task.Run(async () =>
                {

                    // This reader mirrors the passing reader, with the same token and the same
                    // end-of-stream and failure handling. A failure in either reader disconnects
                    // both, because Disconnect cancels the token they share.
                    try
                    {
                        string deviceID = "";

                        while (!cancellationToken.IsCancellationRequested)
                        {
                            // new data available; the device closing the stream ends the connection as a lost one does
                            if (!await statusRequestStream.ResponseStream.MoveNext(cancellationToken))
                                throw new EndOfStreamException();
                            if (cancellationToken.IsCancellationRequested)
                                break;

                            if (ConnectionState != ConnectionState.Connected)
                                OnConnectionStateChanged(ConnectionState.Connected);

                            StatusResponse response = statusRequestStream.ResponseStream.Current;

                            if (string.IsNullOrEmpty(deviceID))
                                deviceID = (await statusRequestStream.ResponseHeadersAsync)?.Get("device-id").Value;

                            // Status messages are raised only in raw form and are never translated
                            // into the common timing events.
                            OnUbidiumStatusReceived(response.Status);

                        }
                    }
                    catch (Exception ex)
                    {
                        if (!cancellationToken.IsCancellationRequested)
                        {
                            Disconnect(false);
                        }
                    }

                });
            }catch(Exception ex)
            {
                // Setup failures are logged and then go through a full Disconnect, which reports
                // Disconnected only if cts had already been created.
                Logging.Logging.Default?.Log(ex, "Exception connecting and receiving: " + ex.Message);
                this.Disconnect();
            }
        }

        public event EventHandler<UbidiumPassingEventArgs> UbidiumPassingReceived;

        void OnUbidiumPassingReceived(Passing passing)
        {
            UbidiumPassingReceived?.Invoke(this, new UbidiumPassingEventArgs { Passing = passing });
        }


        public event EventHandler<UbidiumStatusEventArgs> UbidiumStatusReceived;

        void OnUbidiumStatusReceived(Status status)
        {
            UbidiumStatusReceived?.Invoke(this, new UbidiumStatusEventArgs { Status = status });
        }

        /// <summary>
        /// Adds time.Offset as seconds to the UTC seconds, then rounds the nanoseconds to whole
        /// milliseconds. For example, Nanos 123 456 789 becomes 1234 ten-thousandths, 123.4 rounds
        /// to 123, and that gives 1230, which is 1 230 000 ticks or 0.123 s. Nanos 123 500 000
        /// gives 1235, and 123.5 rounds away from zero to 124, which is 0.124 s.
        /// </summary>
        public static Competition.Time GetTime(global::PelvaNor.Ubidium.Time time)
        {
            DateTime ts = System.DateTime.UnixEpoch.AddSeconds(time.Utc.Seconds).AddSeconds(time.Offset);

            // Integer division truncates to 100 µs first, so anything below that is dropped before
            // rounding. For example, 123 499 999 ns gives 1234 and then 0.123 s.
            int tenThousandths = time.Utc.Nanos / 1000 / 100;

            // round to ms
            tenThousandths = (int) (Math.Round(tenThousandths / 10.0, MidpointRounding.AwayFromZero) * 10);
            // One ten-thousandth of a second is 1000 ticks of 100 ns. Nanos 999 999 999 rounds up
            // to 10000, which adds a full second here and moves into the next second.
            ts = ts.AddTicks(tenThousandths * 1000);

            return Competition.Time.FromDateTime(ts);
        }


        /// <summary>
        /// isReconnect only suppresses the Disconnected event; cancelling and completing the
        /// streams happen either way. The readers pass false and Reconnect uses the default, so
        /// listeners of a Reconnect see Disconnected before Connecting.
        /// </summary>
        public void Disconnect(bool isReconnect = false)
        {
            Logging.Logging.Default?.Log("Disconnecting Ubidium @ " + this.Settings.Url);

            if (cts != null)
            {
                // Cancelling first makes both readers leave their loops and skip their own
                // Disconnect. Clearing cts makes any later call do nothing beyond logging.
                cts.Cancel();
                cts = null;

                try
                {
                    // Wait blocks the caller until the request stream is completed. A failure on
                    // one stream is caught so that the other stream is still completed and the
                    // state is still reported.
                    passingsRequestStream.RequestStream.CompleteAsync().Wait();
                }
                catch (Exception ex) { }

                try
                {
                    statusRequestStream.RequestStream.CompleteAsync().Wait();
                }
                catch (Exception ex) { }

                if (!isReconnect)
                    this.OnConnectionStateChanged(ConnectionState.Disconnected);
            }

        }

        /// <summary>
        /// The previous state is captured before it is overwritten, so the event carries both
        /// states. The event is raised even when the state is unchanged, which is why the readers
        /// check ConnectionState before calling this.
        /// </summary>
        public void OnConnectionStateChanged(ConnectionState connectionState)
        {
            var oldConnectionState = ConnectionState;
            ConnectionState = connectionState;
            this.ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(connectionState, oldConnectionState));
        }

        /// <summary>
        /// Runs synchronously: Disconnect blocks while it completes the old streams, and only then
        /// does Connect open new ones.
        /// </summary>
        public void Reconnect()
        {
            this.Disconnect();
            this.Connect();
        }




        /// <summary>
        /// Uses Settings.ToString, so an unset hostname gives "PelvaNor Ubidium ()".
        /// </summary>
        public string InfoString => $"PelvaNor Ubidium ({Settings})";


        #region events

        public event EventHandler<HeartbeatEventArgs> HeartbeatReceived;
        public event EventHandler<ChannelStatesEventArgs> ChannelStatesReceived;
        public event EventHandler<ImpulseEventArgs> ImpulseReceived;
        public event EventHandler<StageEventArgs> StageReceived;
        public event EventHandler<PassingEventArgs> PassingReceived;
        public event EventHandler<RuntimeEventArgs> RuntimeReceived;
        public event EventHandler<TotaltimeEventArgs> TotaltimeReceived;
        public event EventHandler<SpeedEventArgs> SpeedReceived;
        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;
        public event EventHandler<ClientConnectionStateChangedEventArgs> ClientConnectionStateChanged;
        public event EventHandler<BytesReceivedEventArgs> BytesReceived;
        public event EventHandler<LineReceivedEventArgs> LineReceived;
        public event EventHandler<ObjectReceivedEventArgs> ObjectReceived;
        public event EventHandler<BytesSentEventArgs> BytesSent;
        public event EventHandler<ObjectSentEventArgs> ObjectSent;
        public event EventHandler<LineSentEventArgs> LineSent;

        #endregion
        #region event helpers


        public void OnHeartbeatReceived(HeartbeatEventArgs e)
        {
            HeartbeatReceived?.Invoke(this, e);
        }

        public void OnChannelStatesReceived(ChannelStatesEventArgs e)
        {
            ChannelStatesReceived?.Invoke(this, e);
        }

        public void OnImpulseReceived(ImpulseEventArgs e)
        {
            ImpulseReceived?.Invoke(this, e);
        }

        public void OnStageReceived(StageEventArgs e)
        {
            StageReceived?.Invoke(this, e);
        }

        public void OnPassingReceived(PassingEventArgs e)
        {
            PassingReceived?.Invoke(this, e);
        }

        public void OnRuntimeReceived(RuntimeEventArgs e)
        {
            RuntimeReceived?.Invoke(this, e);
        }

        public void OnTotaltimeReceived(TotaltimeEventArgs e)
        {
            TotaltimeReceived?.Invoke(this, e);
        }

        public void OnSpeedReceived(SpeedEventArgs e)
        {
            SpeedReceived?.Invoke(this, e);
        }

        #endregion



        #region ICommunication

        /// <summary>
        /// Returns the same settings instance this object listens to, so a change to Enabled made
        /// through it connects or disconnects this object.
        /// </summary>
        public object GetSettings()
        {
            return Settings;
        }

        public void SendEncapsulated(string line)
        {
        }

        public void Send(byte[] bytes)
        {
        }

        public void SendPlain(string line)
        {
        }

        #endregion
        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
        #region IDisposable

        public void Send(byte[] bytes, int startIndex, int length)
        {
        }

        public void Send(object obj)
        {
        }

        public void Dispose()
        {

        }

        #endregion


        /// <summary>
        /// Fetches the passings already stored on the device over a channel and call of its own,
        /// separate from Connect's, and feeds them through the same events. BeginningOfCurrentFile
        /// to CurrentlyExisting lets the stream end once those passings are sent, so this reader
        /// stops at end of stream instead of disconnecting. Its token source is local, so
        /// Disconnect does not stop this reader.
        /// </summary>
        public void RequestPassings()
        {
            try
            {
                var deviceUrl = Settings.Url;

                var httpHandler = new HttpClientHandler();
                httpHandler.ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator;

                var channel = GrpcChannel.ForAddress(deviceUrl, new GrpcChannelOptions
                {
                    HttpHandler = httpHandler
                });

                var client = new global::PelvaNor.Ubidium.TimingSystem.TimingSystemClient(channel);
                var passingRequestStream = client.OpenPassingStream();

                CancellationTokenSource cts = new CancellationTokenSource();
                var cancellationToken = cts.Token;

                // request passing stream
                _ = passingRequestStream.RequestStream.WriteAsync(new PassingRequest
                {
                    Get = new global::PelvaNor.Ubidium.CmdGetPassings
                {
                        StartRef = global::PelvaNor.Ubidium.CmdGetPassings.Types.StartReference.BeginningOfCurrentFile,
                        EndRef = global::PelvaNor.Ubidium.CmdGetPassings.Types.EndReference.CurrentlyExisting,
                },

                });


                // read passings
                _ = Task.Run(async () =>
                {

                    try
                    {
                        string deviceID = "";

                        while (!cancellationToken.IsCancellationRequested)
                        {
                            // new data available; the stream ends after the passings that exist
                            if (!await passingRequestStream.ResponseStream.MoveNext(cancellationToken))
                                break;
                            if (cancellationToken.IsCancellationRequested)
                                break;

                            // A message here also moves the state to Connected if it was not
                            // already.
                            if (ConnectionState != ConnectionState.Connected)
                                OnConnectionStateChanged(ConnectionState.Connected);


                            PassingResponse response = passingRequestStream.ResponseStream.Current;

                            if (string.IsNullOrEmpty(deviceID))
                                deviceID = (await passingRequestStream.ResponseHeadersAsync)?.Get("device-id").Value;

                            OnUbidiumPassingReceived(response.Passing);


                            switch (response.Passing.DataCase)
                            {
                                case Passing.DataOneofCase.Passive:
                                    {
                                        // Translation matches the live reader: passive passings go
                                        // to channel "F", active passings go through the passing
                                        // channel lookup and markers become impulses.
                                        var e = new PassingEventArgs(response.Passing.Transponder.Id, GetTime(response.Passing.Time))
                                        {
                                            Channel = "F"
                                        };
                                        OnPassingReceived(e);
                                        break;
                                    }
                                case Passing.DataOneofCase.Active:
                                    {
                                        var e = new PassingEventArgs(response.Passing.Transponder.Id, GetTime(response.Passing.Time))
                                        {
                                            IsStoredDetection = false,
                                            Channel = PelvaNor.GetPassingsChannel(response.Passing.Active.Channel.ToString(), response.Passing.Active.LoopId.ToString(), Settings.DefaultPassingChannel)
                                        };
                                        OnPassingReceived(e);
                                        break;
                                    }
                                case Passing.DataOneofCase.Marker:
                                    {
                                        var e = new ImpulseEventArgs()
                                        {
                                            Timestamp = GetTime(response.Passing.Time),
                                            Channel = PelvaNor.GetMarkerChannel(response.Passing.Marker.Channel.ToString(), response.Passing.Marker.LoopId.ToString(), Settings.DefaultImpulseChannel)
                                        };
                                        OnImpulseReceived(e);
                                        break;
                                    }
                            }



                            Console.WriteLine(response.Passing.ToString());
                        }
                    }
                    catch (Exception ex) { }

                });
            }
            catch (Exception ex)
            {
            }
        }

    }
}
