// Stand-in for the Babel.Licensing library, which can't be had here: key generator, validator and
// licence documents. It validates nothing and always refuses: Validate throws a LicenseException,
// a document neither signs nor validates, and no licence document factory is registered.
namespace Babel.Licensing;

public enum LicenseStatus
{
    Valid,
    InternalError,
    BadLicenseFormat,
    AssemblyNotSigned,
    AssemblyNotLicensed,
    ComponentNotLicensed,
    NoSignature,
    NoPublicKey,
    InvalidSignature,
    BadRestrictionFormat,
    MultipleLicenseValidationErrors,
    TimeRollback,
    LicenseExpired,
    InvalidRestriction,
    RestrictionExpired,
}

public class LicenseException : Exception
{
    public LicenseException(LicenseStatus status, string message, Exception? innerException = null) : base(message, innerException)
    {
        Status = status;
    }
    public LicenseStatus Status { get; }
}

public class KeyGenerator
{
    private KeyGenerator(byte[]? keyData) { KeyData = keyData; }
    public byte[]? KeyData { get; }
    public static KeyGenerator FromKeys(byte[]? keyData) => new KeyGenerator(keyData);
}

public class LicenseValidator
{
    public KeyGenerator? SignatureProvider { get; set; }
    public ValidatorConfiguration Configuration { get; } = new();

    /// <summary>Always refuses: the stand-in has no way to check a signature.</summary>
    public License Validate(string licenseText, Type? type, object? instance)
    {
        if (SignatureProvider?.KeyData == null || SignatureProvider.KeyData.Length == 0)
            throw new LicenseException(LicenseStatus.NoPublicKey, "No public key to validate the licence with.");
        throw new LicenseException(LicenseStatus.InvalidSignature, "The licence signature can't be checked here (Babel.Licensing stand-in).");
    }
}

public class ValidatorConfiguration
{
    public ValidatorSettings Settings { get; } = new();
}

public class ValidatorSettings
{
    public bool CheckTimeRollback { get; set; }
}

public abstract class LicenseKey
{
}

public class RsaLicenseKey : LicenseKey
{
    private RsaLicenseKey(string publicKey, string? privateKey) { PublicKey = publicKey; PrivateKey = privateKey; }
    public string PublicKey { get; }
    public string? PrivateKey { get; }
    public static RsaLicenseKey Create(string publicKey, string? privateKey) => new RsaLicenseKey(publicKey, privateKey);
}

public abstract class LicenseDocument
{
    public LicenseKey? Key { get; set; }
    public List<License> Licenses { get; } = new();
    protected string Text { get; set; } = "";

    public void AddOrUpdate(License license)
    {
        if (!Licenses.Contains(license))
            Licenses.Add(license);
    }

    public void Remove(License license) => Licenses.Remove(license);

    /// <summary>Refuses: the stand-in makes no signature.</summary>
    public void Sign() => throw new LicenseException(LicenseStatus.NoSignature, "Licences can't be signed here (Babel.Licensing stand-in).");

    /// <summary>Always false: the stand-in checks no signature.</summary>
    public bool Validate() => false;

    public void Load(Stream stream)
    {
        using var reader = new StreamReader(stream);
        Text = reader.ReadToEnd();
    }

    public void Save(Stream stream)
    {
        using var writer = new StreamWriter(stream);
        writer.Write(Text);
    }
}

public class TextLicenseDocument : LicenseDocument
{
    public string Serialize(string format) => Text;
}

public interface ILicenseDocumentFactory
{
    LicenseDocument Create();
}

public interface ILicenseDocumentFactory<T> : ILicenseDocumentFactory where T : License
{
}

public static class LicenseServices
{
    /// <summary>No licence document factory is registered here: every service asked for is null.</summary>
    public static IServiceProvider Provider { get; } = new NoServices();

    private class NoServices : IServiceProvider
    {
        public object? GetService(Type serviceType) => null;
    }
}
