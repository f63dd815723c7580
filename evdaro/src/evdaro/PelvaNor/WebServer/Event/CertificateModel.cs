/*
 * Wraps a certificate name, and both ApiName and ToString turn a null name into an empty string.
 */
namespace evdaro.PelvaNor.WebServer.Event;

public class CertificateModel
{
    public string? Name { get; set; }

    public string ApiName => Name ?? "";

    public CertificateModel(string name)
    {
        Name = name;
    }

    public override string ToString()
    {
        return Name ?? "";
    }
}
