/*
 * Logo colours; Green is 0, so it is the default for an unset value.
 */
namespace Common
{
    public enum LogoColor
    {
        Green,
        Blue,
        Red,
    }
}
