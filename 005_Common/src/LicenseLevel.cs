namespace Common
{
    /// <summary>
    /// Full is zero, the default when unset.
    /// </summary>
    public enum LicenseLevel
    {
        Full,
        Manufacturer,
        Consumer,
        // BravoLio's BuildLicenseMap names Full and Manufacturer this way.
        Master = Full,
        Third = Manufacturer,
    }
}
