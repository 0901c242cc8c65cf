/*
 * License tiers from Full (0) to Consumer (2); Full is the default value.
 */
namespace Common
{
    public enum LicenseLevel
    {
        Full,
        Manufacturer,
        Consumer,
    }
}
