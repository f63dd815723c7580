using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using evdaro.Licensing.Xml;

namespace evdaro.Licensing
{
    /// <summary>
    /// A program's licence: the online activation or a licence file ("virtual" licence) beside the
    /// program, whichever holds one, read again on each check; the program maps the source's state
    /// in <see cref="UpdateLicenseState"/>. With neither, the source is None and the program is not
    /// licensed. Demo mode is a state the program turns on; it licenses nothing.
    /// </summary>
    internal abstract class VirtualLicenseBase : LicensingManager
    {
        private readonly List<XmlLicensing> virtualLicenses = new List<XmlLicensing>();

        protected VirtualLicenseBase(System.Windows.Application application, string productName) : base(productName)
        {
            Application = application;
        }

        protected System.Windows.Application Application { get; }

        public LicenseSources Source { get; private set; }

        public Activation.Activator Activation => scr;

        /// <summary>The licence file chosen on the last check (valid before trial before any other), or null.</summary>
        public XmlLicensing Virtual { get; private set; }

        public DateTime LastStateUpdate { get; private set; }

        public bool IsDemoMode { get; private set; }

        /// <summary>A trial licence: the program is being tried out.</summary>
        public bool IsTestfitMode { get; private set; }

        /// <summary>Set when a source reported the system clock set back; cleared once licensed.</summary>
        public bool IsTimeSynchronizationRequired { get; private set; }

        protected void AddOnlineActivation(OnlineActivationSettings settings)
        {
            scr = new Activation.Activator(settings, ProductName);
        }

        /// <summary>
        /// The product names whose licence files count, each looked for as "name.*.licx" (and
        /// .license.xml, .lic.xml) in the given folders, or the program's folder.
        /// </summary>
        protected void RegisterProductNames(string[] licenseDirectories, string[] productNames)
        {
            foreach (var productName in productNames)
            {
                virtualLicenses.Add(new XmlLicensing(productName, licenseDirectories));
            }
        }

        public virtual async Task StartLicensing()
        {
            await CheckLicenseAsync();
        }

        public override async Task CheckLicenseAsync()
        {
            await base.CheckLicenseAsync();

            await Task.Run(() =>
            {
                foreach (var licensing in virtualLicenses)
                    licensing.Evaluate();
            });

            Virtual = virtualLicenses.FirstOrDefault(l => l.State == LicensingStates.ValidLicensePresent)
                      ?? virtualLicenses.FirstOrDefault(l => l.State == LicensingStates.Trial)
                      ?? virtualLicenses.FirstOrDefault(l => l.HasAnyLicense)
                      ?? virtualLicenses.FirstOrDefault();

            if (Activation != null && Activation.State != LicensingStates.NoLicenseFilePresent)
                Source = LicenseSources.OnlineActivation;
            else if (Virtual != null && Virtual.HasAnyLicense)
                Source = LicenseSources.Virtual;
            else
                Source = LicenseSources.None;

            var state = Source == LicenseSources.OnlineActivation ? Activation.State
                : Source == LicenseSources.Virtual ? Virtual.State
                : LicensingStates.NoLicenseFilePresent;
            IsTestfitMode = state == LicensingStates.Trial;
            if (state == LicensingStates.TimeRollback)
                IsTimeSynchronizationRequired = true;

            LastStateUpdate = DateTime.Now;
            UpdateLicenseState();
        }

        public abstract void UpdateLicenseState();

        /// <summary>Drops the stored online activation licence (the key code stays for a new activation).</summary>
        protected void ResetOnlineActivation()
        {
            Activation?.Reset();
        }

        protected void ClearTimeSynchronizationRequirement()
        {
            IsTimeSynchronizationRequired = false;
        }

        /// <summary>
        /// Turns demo mode on (the program then works as a demonstration) and checks the licence
        /// again, so that its state is shown anew.
        /// </summary>
        public async Task ActivateDemoModeAsync()
        {
            IsDemoMode = true;
            await CheckLicenseAsync();
        }
    }
}
