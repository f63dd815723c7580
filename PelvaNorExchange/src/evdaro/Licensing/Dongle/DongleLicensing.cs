/*
 * Reads the attached dongles and checks that their combined licence bits include every bit of a
 * required mask. It exposes the holder, the licence text and a readable status.
 * UpdateAttachedDongles must run first, because the other members read the Dongle it stores and
 * most dereference it without a null check.
 */
namespace evdaro.Licensing.Dongle {
    internal class DongleLicensing {
        private int _license;

        public DongleLicensing(int license) {
            _license = license;
        }
        private DongleReader dongleReader = new DongleReader();


        public DongleCollection Dongle { get; set; }

        public DongleCollection UpdateAttachedDongles() {
            Dongle = dongleReader.GetDongles();
            Dongle.UpdateDongles(_license);
            return Dongle;
        }
        public bool IsAnyDongleAttached => Dongle.AttachedDongles.Any();
        /// <summary>
        /// Every required bit must be set: a required mask of 0b0110 passes against 0b0111 and
        /// fails against 0b0100. A null Dongle counts as 0, so only a zero mask passes.
        /// </summary>
        public bool HasRequiredLicenses => ((Dongle?.Licenses ?? 0) & _license) == _license;
        public string DongleSerial {
            get {
                if (!HasRequiredLicenses) return null;
                return Dongle.LicenseHolder;
            }
        }
        public string LicensesString {
            get {
                if (!HasRequiredLicenses) return null;
                return Dongle.LicensesString;
            }
        }
        public string StatusReport {
            get {
                List<string> ls = new List<string>();
                if (!HasRequiredLicenses) ls.Add("License not complete!");
                if (Dongle.AttachedDongles.Count >= 1) {

                    ls.Add($"License holder: {Dongle.LicenseHolder}");
                    // A validity at either DateTime extreme is shown as Indefinite.
                    ls.Add($"Validity: {(Dongle.Validity > DateTime.MinValue && Dongle.Validity < DateTime.MaxValue ? Dongle.Validity.ToString("dd.MM.yyyy HH:mm") : "Indefinite")}");
                }

                // Per-dongle serials are listed only when two or more dongles are attached.
                if (Dongle.AttachedDongles.Count >= 2) {
                    foreach (var dongle in Dongle.AttachedDongles) {
                        ls.Add($"Serial Nr: {dongle.DongleNr} to {dongle.LicenseHolder}");
                    }
                }

                return string.Join(Environment.NewLine, ls.ToArray());
            }
        }


    }
}
