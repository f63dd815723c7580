using System;
using System.Net.Http;
using System.Threading.Tasks;
using evdaro.Licensing.Xml;

namespace evdaro.Licensing.Activation
{
    internal enum ActivationMessages
    {
        Activated_NewActivation,
        Activated_DeactivatedAnotherMachine,
        Deactivated,
        KeyCodeNotFound,
        Failed_LicenseExpired,
        Failed_LicenseRevoked,
        Failed_TooManyActivations,
        HttpException,
    }

    internal class ActivationResult
    {
        public bool IsSuccess { get; init; }
        public ActivationMessages Message { get; init; }
        public string OtherMachineId { get; init; }
        public string RevocationReason { get; init; }
        public Exception Exception { get; init; }
    }

    /// <summary>
    /// The online activation: a key code is sent to the licence server, which returns the licence
    /// kept in <see cref="Settings"/>. No licence server is configured here, so activating and
    /// deactivating fail (HttpException) and change nothing; a stored licence is still read and
    /// validated like a licence file.
    /// </summary>
    internal class Activator
    {
        private readonly string productName;

        public Activator(OnlineActivationSettings settings, string productName)
        {
            Settings = settings;
            this.productName = productName;
        }

        /// <summary>How long the server keeps an activation that was not used.</summary>
        public static TimeSpan MaxActivationDuration { get; } = TimeSpan.FromHours(24);

        public OnlineActivationSettings Settings { get; }

        public XmlLicense License { get; private set; }

        public LicensingStates State { get; private set; } = LicensingStates.NoLicenseFilePresent;

        /// <summary>Reads the stored licence: its validation state, or OnlineActivationExpired once its activation deadline has passed.</summary>
        public void Evaluate()
        {
            if (string.IsNullOrEmpty(Settings.LicenseText))
            {
                License = null;
                State = LicensingStates.NoLicenseFilePresent;
                return;
            }

            License = XmlLicense.DeserializeLicense(Settings.LicenseText, productName);
            State = License.State;
            if (License.IsValid && License.OnlineActivationExpires && License.OnlineActivationExpirationDate < DateTimeOffset.Now)
                State = LicensingStates.OnlineActivationExpired;
        }

        public void Reset()
        {
            Settings.LicenseText = null;
            State = LicensingStates.NoLicenseFilePresent;
        }

        public Task<ActivationResult> ActivateAsync(bool force)
        {
            if (string.IsNullOrWhiteSpace(Settings.KeyCode))
                return Task.FromResult(new ActivationResult { IsSuccess = false, Message = ActivationMessages.KeyCodeNotFound });

            return Task.FromResult(NoServer());
        }

        public Task<ActivationResult> DeactivateAsync(bool force)
        {
            return Task.FromResult(NoServer());
        }

        private static ActivationResult NoServer()
        {
            return new ActivationResult
            {
                IsSuccess = false,
                Message = ActivationMessages.HttpException,
                Exception = new HttpRequestException("No licence server is configured."),
            };
        }
    }
}
