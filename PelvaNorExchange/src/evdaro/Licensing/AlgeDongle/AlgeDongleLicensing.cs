using System;
using System.IO;
using System.Threading.Tasks;

namespace evdaro.Licensing.AlgeDongle
{
    /// <summary>
    /// The timing maker's USB key: its driver (downloaded to <see cref="LocalFilename"/> by the
    /// licence window) and whether it is there.
    /// </summary>
    internal class AlgeDongleLicensing
    {
        public string LocalFilename { get; } = Path.Combine(Path.GetTempPath(), "Drivers_USBKeys.exe");

        public string DriverStatusText { get; private set; }

        public async Task UpdateGetDriverStatusTextAsync()
        {
            var downloaded = await Task.Run(() => File.Exists(LocalFilename));
            DriverStatusText = downloaded ? $"Driver installer downloaded: {LocalFilename}" : "Driver installer not downloaded.";
        }
    }
}
