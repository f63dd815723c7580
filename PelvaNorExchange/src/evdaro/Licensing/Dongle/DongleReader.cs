using System;
using System.Collections.Generic;
using System.Linq;

namespace evdaro.Licensing.Dongle
{
    /// <summary>One attached licence dongle.</summary>
    internal class DongleInfo
    {
        public string DongleNr { get; set; }
        public string LicenseHolder { get; set; }
        public int Licenses { get; set; }
        public DateTime Validity { get; set; } = DateTime.MaxValue;
    }

    /// <summary>
    /// The attached dongles and what they license together.
    /// </summary>
    internal class DongleCollection
    {
        public List<DongleInfo> AttachedDongles { get; } = new List<DongleInfo>();
        public int Licenses { get; private set; }
        public string LicenseHolder { get; private set; }
        public string LicensesString { get; private set; }
        public DateTime Validity { get; private set; } = DateTime.MinValue;

        /// <summary>
        /// Sums up the dongles that hold any of the <paramref name="license"/> bits and have not
        /// expired: their licences, the first holder, the earliest validity.
        /// </summary>
        public void UpdateDongles(int license)
        {
            var dongles = AttachedDongles.Where(d => (d.Licenses & license) != 0 && d.Validity > DateTime.Now).ToList();
            Licenses = dongles.Aggregate(0, (l, d) => l | d.Licenses);
            LicenseHolder = dongles.FirstOrDefault()?.LicenseHolder;
            Validity = dongles.Any() ? dongles.Min(d => d.Validity) : DateTime.MinValue;
            LicensesString = string.Join(", ", Enumerable.Range(0, 31).Where(b => (Licenses & (1 << b)) != 0).Select(b => $"#{b}"));
        }
    }

    /// <summary>
    /// Reads the attached licence dongles. The dongle driver's library isn't here, so no dongle is
    /// ever found.
    /// </summary>
    internal class DongleReader
    {
        public DongleCollection GetDongles()
        {
            return new DongleCollection();
        }
    }
}
