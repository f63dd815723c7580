using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using evdaro.Licensing.AlgeDongle;
using evdaro.Licensing.Dongle;

namespace evdaro.Licensing
{
    /// <summary>
    /// Checks the licence sources of one product: the online activation (<see cref="scr"/>) and,
    /// where a product has them, the dongles. Nothing here passes a licence without a source that
    /// holds one: there is no licence server and no dongle on this machine.
    /// </summary>
    internal class LicensingManager
    {
        internal bool _manualOverride;

        protected LicensingManager(string productName)
        {
            ProductName = productName;
        }

        public string ProductName { get; }

        /// <summary>The online activation, once the product adds one.</summary>
        public Activation.Activator scr { get; protected set; }

        public DongleLicensing Dongle { get; protected set; }

        public AlgeDongleLicensing AlgeDongle { get; protected set; }

        /// <summary>
        /// This machine's id, as the licence server knows it: a hash of the machine name, the
        /// user's domain and the processor count.
        /// </summary>
        public string MachineId
        {
            get
            {
                var text = $"{Environment.MachineName}|{Environment.UserDomainName}|{Environment.ProcessorCount}";
                var hash = SHA256.HashData(Encoding.UTF8.GetBytes(text));
                return string.Join("-", Enumerable.Range(0, 4).Select(i => Convert.ToHexString(hash, i * 2, 2)));
            }
        }

        /// <summary>
        /// Reads the licence sources again: the attached dongles and the online activation's
        /// stored licence.
        /// </summary>
        public virtual async Task CheckLicenseAsync()
        {
            await Task.Run(() =>
            {
                Dongle?.UpdateAttachedDongles();
                scr?.Evaluate();
            });

            if (AlgeDongle != null)
                await AlgeDongle.UpdateGetDriverStatusTextAsync();
        }
    }
}
