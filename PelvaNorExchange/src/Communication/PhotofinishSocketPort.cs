/*
 * Receives result lines from a photofinish device through the configured results port and turns
 * them into photofinish results on a shared PhotofinishSync object. Each line is routed by the
 * sync settings' socket protocol. OptiXml lines replace the whole SocketResults model with a newly
 * parsed one, while VolaVideoFinish lines update the existing result list one bib at a time on the
 * application dispatcher. With auto-sync on, both paths then sync results and reload the server's
 * raw data, in that order. ResultsPortSettings supplies each protocol's framing bytes and TCP port
 * while keeping the configured remote host.
 */
using evdaro.Communication;
using evdaro.Competition;
using evdaro.Communication.Tcp;
using evdaro.Logging;
using PelvaNorExchange.PhotofinishSync;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.Linq;

namespace PelvaNorExchange.Communication
{
    /// <summary>
    /// Uses a Photofinsish (Optical Results) Device TCP or Serial Port as the source of the system results
    /// </summary>
    public class PhotofinishSocketPort : evdaro.Communication.Communication
    {
        private App _app;
        private PhotofinishSync.PhotofinishSync _photofinishSync;

        /// <summary>
        /// Creates a new Photofinish Port
        /// </summary>
        public PhotofinishSocketPort(PhotofinishSync.PhotofinishSync sync) : base((Application.Current as App).AppHelper.Config.Value.ResultsPort)
        {
            // Every line framed by the base communication is passed to Resultports_LineReceived.
            LineReceived += Resultports_LineReceived;
            _app = Application.Current as App;
            _photofinishSync = sync;
        }

        /// <summary>
        /// Connection parameters
        /// </summary>
        public ResultsPortSettings ResultPortSettings => Settings as ResultsPortSettings;

        public void InitializeConfig()
        {
            // Rereads the results port settings from the current app config and reconnects, so
            // changed host, port or framing only take effect after this call.
            Settings = _app.AppHelper.Config.Value.ResultsPort;
            Reconnect();
        }

        private async void Resultports_LineReceived(object sender, LineReceivedEventArgs e)
        {
            // The protocol is read for each line, so a settings change applies from the next line;
            // protocols other than these two are ignored.
            switch (_photofinishSync.Settings.SocketProtocol)
            {
                case PhotofinishSocketProtocols.OptiXml:
                    await ProcessOptiXmlResults(e.Line);
                    break;
                case PhotofinishSocketProtocols.VolaVideoFinish:
                    await ProcessVolaVideoFinishResults(e.Line);
                    break;
            }
        }

        private async Task ProcessVolaVideoFinishResults(string line)
        {
            // The timestamp is set before the length check, so a line that is dropped for having
            // too few fields still counts as an update.
            _photofinishSync.SocketResults.UpdatedAt = DateTime.Now;

            // Fields are separated by byte 0x01; field 0 is the type, field 2 the bib and field 5
            // the runtime, so at least six fields are required.
            string[] parts = line.Split('\x01');
            if (parts.Length < 6)
                return;

            string type = parts[0];
            Bib bib = Bib.FromString(parts[2]);
            Time time = Time.ParseRuntime(parts[5]);

            (Application.Current as App).Dispatcher.Invoke(() =>
            {
                // ToList copies the matches before removal, because removing from the list while
                // the Where query enumerates it would throw; clearing the bib first keeps at most
                // one result per bib.
                foreach (PhotofinishResult bibResult in _photofinishSync.SocketResults.Results.Where(r => r.Bib == bib).ToList())
                    _photofinishSync.SocketResults.Results.Remove(bibResult);

                // Only types E and M add a result back, so a line of any other type just removes
                // that bib's result.
                if (type == "E" || type == "M")
                {
                    PhotofinishResult result = new PhotofinishResult()
                    {
                        Bib = bib,
                        Time = time
                    };

                    _photofinishSync.SocketResults.Results.Add(result);
                }
            });

            if (_photofinishSync.Settings.AutoSyncPhotofinish)
            {
                _app.Log.Log("Sincronizando automáticamente los datos del foto-finish adjuntados por OptiEvent... ");
                (int results, int updates) = await _photofinishSync.SyncResultsAsync();
                // The server's raw data is read back only after the sync has finished, so the
                // result states reflect the synced data.
                await _photofinishSync.LoadRawDataFromServerAsync(wait: true);

                _app.Log.Log($"Sincronizar datos foto-finish completado {(results > 0 || updates > 0 ? $"-> Sincronizados {results} resultados y {updates} actualizaciones" : "(sin nuevos datos)")}.");
            }
        }

        private async Task ProcessOptiXmlResults(string line)
        {
            PhotofinishSocketModel photofinishSocketModel = new PhotofinishSocketModel()
            {
                UpdatedAt = DateTime.Now
            };

            try
            {
                // Parse errors are logged rather than thrown, so the new model still replaces
                // SocketResults, possibly holding partial or no results.
                PhotofinishParserLynx.ParseXml(line, photofinishSocketModel.Results);
            }
            catch (Exception ex)
            {
                _app.Log.Log(ex, "Parsear el mensaje resultante del foto-finish adjuntado por el Port...");
            }

            // Replacing the whole model discards all results from earlier messages.
            _photofinishSync.SocketResults = photofinishSocketModel;

            if (_photofinishSync.Settings.AutoSyncPhotofinish)
            {
                _app.Log.Log("Sincronizando automáticamente los datos del foto-finish adjuntados por el port... ");
                (int results, int updates) = await _photofinishSync.SyncResultsAsync();
                await _photofinishSync.LoadRawDataFromServerAsync(wait: true);

                _app.Log.Log($"Sincronizar datos foto-finish completado {(results > 0 || updates > 0 ? $"-> Sincronizados {results} resultados y {updates} actualizaciones" : "(sin nuevos datos)")}.");
            }
        }
    }

    [Serializable]
    public class ResultsPortSettings : CommunicationSettings
    {
        /// <summary>
        /// Creates a new TCP Port communication
        /// </summary>
        public ResultsPortSettings()
        {
            // Defaults to 4532, the same port ToDefault sets for OptiXml.
            TcpClient.RemotePort = 4532;
        }

        /// <summary>
        /// Sets framing, layer and port for the given protocol; any other protocol leaves the
        /// settings unchanged.
        /// </summary>
        public void ToDefault(PhotofinishSocketProtocols protocol)
        {
            switch(protocol)
            {
                case PhotofinishSocketProtocols.OptiXml:
                    LineBegin = new List<byte>();
                    LineEnd = new List<byte>() { 13 /* CR */};
                    Layer = Layer.RawText;
                    // A new TcpClientSettings is built, so only RemoteHost is carried over and
                    // other TCP client settings return to their defaults.
                    TcpClient = new TcpClientSettings()
                    {
                        RemoteHost = TcpClient.RemoteHost,
                        RemotePort = 4532
                    };
                    break;
                case PhotofinishSocketProtocols.VolaVideoFinish:
                    LineBegin = new List<byte>() { 2 /* STX */ };
                    LineEnd = new List<byte>() { 10 /* LF */ };
                    Layer = Layer.RawText;
                    TcpClient = new TcpClientSettings()
                    {
                        RemoteHost = TcpClient.RemoteHost,
                        RemotePort = 7400
                    };
                    break;
            }
        }
    }
}
