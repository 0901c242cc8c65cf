/*
 * Invalid port cases: WrongPort (0), WrongModeSwitch (1) and WrongModeUpdateHelp (2).
 */
namespace Common
{
    public enum InvalidPortType
    {
        WrongPort,
        WrongModeSwitch,
        WrongModeUpdateHelp
    }
}
