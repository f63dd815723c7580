/// <summary>
/// Two exception types, each with only a parameterless constructor.
/// </summary>
class LicenseLoadException: Exception {
    public LicenseLoadException() { }
}
class LicenseValidationException: Exception {
    public LicenseValidationException() { }
}
