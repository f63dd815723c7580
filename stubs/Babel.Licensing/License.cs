// Stand-in for the Babel.Licensing library, which can't be had here: the licence and its parts as
// the program's licence files (XmlLicense) and licence builders (XLMQG.Licensing.cs) use them.
// Nothing here validates or signs: LicenseValidator always refuses (LicenseException), and a
// LicenseDocument neither signs nor validates.
namespace Babel.Licensing;

public class License
{
    public string? Id { get; set; }
    public LicenseType? Type { get; set; }
    public LicenseType? Product => Type;
    public string? TypeName { get; set; }
    public string? Description { get; set; }
    public int PermittedCopies { get; set; }
    public DateTime? IssueDate { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public DateTime? UpdateDueDate { get; set; }
    public bool IsTrial => Restrictions.OfType<UsageRestriction>().Any();
    public Licensee? Licensee { get; set; }
    public List<string> Signatures { get; } = new();
    public List<string> FeatureLimitations { get; } = new();
    public List<Field> Fields { get; } = new();
    public List<Feature> Features { get; } = new();
    public List<LicenseRestriction> Restrictions { get; } = new();
}

public class LicenseType
{
    public LicenseType() { }
    public LicenseType(LicenseType other)
    {
        Name = other.Name; Version = other.Version; Description = other.Description;
        MinVersion = other.MinVersion; MaxVersion = other.MaxVersion;
    }
    public string? Name { get; set; }
    public string? Version { get; set; }
    public string? Description { get; set; }
    public string? MinVersion { get; set; }
    public string? MaxVersion { get; set; }
}

public class Licensee
{
    public Licensee() { }
    public Licensee(Licensee other)
    {
        Name = other.Name; Email = other.Email; Phone = other.Phone; Company = other.Company; Data = other.Data?.ToArray();
    }
    public string? Name { get; set; }
    public string? Email { get; set; }
    public string? Phone { get; set; }
    public string? Company { get; set; }
    public byte[]? Data { get; set; }
}

public class Field
{
    public Field(string name, string? value) { Name = name; Value = value; }
    public Field(Field other) : this(other.Name, other.Value) { }
    public string Name { get; set; }
    public string? Value { get; set; }
}

public class Feature
{
    public Feature(string name) { Name = name; }
    public Feature(Feature other) : this(other.Name)
    {
        Description = other.Description; ExpirationDate = other.ExpirationDate; Data = other.Data?.ToArray();
        Key = other.Key; Scan = other.Scan?.ToArray();
    }
    public string Name { get; set; }
    public string? Description { get; set; }
    public DateTime? ExpirationDate { get; set; }
    public byte[]? Data { get; set; }
    public string? Key { get; set; }
    public byte[]? Scan { get; set; }
}

/// <summary>The licence's signature entry: the text it is made from; no cryptography here.</summary>
public class LicenseSignature
{
    public string Data { get; private set; } = "";
    public static LicenseSignature Create(string text) => new LicenseSignature { Data = text };
}
