/*
 * Constants and a native entry point for an installer DLL: a command code and an INF path go to
 * WavesAudioINFInstaller, which returns a UInt32 status that callers test against these codes.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public abstract class WavesInstallUtils
{
    public const int WAII_COMMAND_GET_INSTALATION_STATE = 5;
    public const int WAII_COMMAND_GET_DEVICE_BLACKLIST_STATE = 6;

    // Return codes
    public const UInt32 WAII_STATUS_SUCCESS = 0x00000000;
    /// <summary>
    /// Every nonzero code is a distinct single bit, so one return value can carry several
    /// conditions, tested with bitwise AND.
    /// </summary>
    public const UInt32 WAII_STATUS_FAIL = 0x00000001;
    public const UInt32 WAII_STATUS_INVALID_PARAMETER = 0x00000002;
    public const UInt32 WAII_STATUS_REBOOT_REQUIRED = 0x00000004;
    public const UInt32 WAII_STATUS_DEVICE_CONNECTED = 0x00000008;
    public const UInt32 WAII_STATUS_DEVICE_NOT_CONNECTED = 0x00000010;

    // Install state bits
    public const UInt32 WAII_STATUS_WAVESTBSVC_NOT_RUNNING = 0x00000020;
    public const UInt32 WAII_STATUS_WAVESLOOPBACK_NOT_RUNNING = 0x00000040;
    public const UInt32 WAII_STATUS_EXT_INF_NOT_INSTALLED = 0x00000080;
    public const UInt32 WAII_STATUS_APO_INF_NOT_INSTALLED = 0x00000100;
    public const UInt32 WAII_STATUS_VD_NOT_INSTALLED = 0x00000200;
    public const UInt32 WAII_STATUS_APOS_NOT_ASSIGNED = 0x00000400;

    /// <summary>
    /// The DLL is loaded on the first call; infPath is marshalled as ANSI, the DllImport default.
    /// </summary>
    [DllImport("InstUtils64_v1.2.dll", EntryPoint = "WavesAudioINFInstaller", CallingConvention = CallingConvention.Cdecl)]
    public static extern UInt32 WavesAudioINFInstaller(int command, string infPath);
}
