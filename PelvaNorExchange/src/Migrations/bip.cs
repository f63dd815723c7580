using System;

namespace PelvaNorExchange.Migrations
{
    /// <summary>
    /// The migrations' hidden strings. They are not given here: a call says so and throws. The
    /// database schema is created from the model (see SlimDatabaseContextLoader), so no migration
    /// runs.
    /// </summary>
    internal static class bip
    {
        internal static string pfo(int index) =>
            throw new NotSupportedException($"bip.pfo({index}) is a hidden string; it is not available.");
    }
}
