// Stand-in for the Babel.Licensing library, which can't be had here: the restrictions a licence
// can carry, as data only (nothing here checks them).
namespace Babel.Licensing;

public abstract class LicenseRestriction
{
    protected LicenseRestriction(string name) { Name = name; }
    public string Name { get; set; }
    public string? Key { get; set; }
    public DateTime? ExpirationDate { get; set; }
}

public class ValueRestriction : LicenseRestriction
{
    public ValueRestriction() : base("Value") { }
    protected ValueRestriction(string name) : base(name) { }
    public string? Value { get; set; }
}

public class KeyRestriction : ValueRestriction
{
    public KeyRestriction() : base("Key") { }
    public string? Label { get; set; }
    public DateTime? Date { get; set; }
}

public class UsageRestriction : LicenseRestriction
{
    public UsageRestriction() : base("Usage") { }
    public int? MaxCount { get; set; }
    public int? RunCount { get; set; }
    public int? MaxRunCount { get; set; }
    public TimeSpan? RunTime { get; set; }
    public TimeSpan? MaxRunTime { get; set; }
    public int? MaxUsages { get; set; }
    public int? MaxDays { get; set; }
    public int? MaxInstances { get; set; }
}

public class DomainRestriction : LicenseRestriction
{
    public DomainRestriction() : base("Domain") { }
    public string? Domain { get; set; }
}

public class MachineRestriction : LicenseRestriction
{
    public MachineRestriction() : base("Machine") { }
    public string? MachineKey { get; set; }
    public bool Strict { get; set; } = true;
    public string? Components { get; set; }
}

public class ServerRestriction : LicenseRestriction
{
    public ServerRestriction() : base("Server") { }
    public string? Server { get; set; }
    public string? ServerKey { get; set; }
}

public static class LicenseExtensions
{
    /// <summary>A random code of <paramref name="length"/> letters and digits, starting with <paramref name="prefix"/>.</summary>
    public static string Encode(string prefix, int length)
    {
        const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
        var text = new System.Text.StringBuilder(prefix);
        while (text.Length < length)
            text.Append(chars[Random.Shared.Next(chars.Length)]);
        return text.ToString();
    }
}

public static class CloneHelper
{
    /// <summary>A member-wise copy of <paramref name="item"/>.</summary>
    public static T Clone<T>(T item) where T : class
    {
        var memberwiseClone = typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!;
        return (T)memberwiseClone.Invoke(item, null)!;
    }
}
