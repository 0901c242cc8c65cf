// Stand-in for the CX HID library's native globals in SolraVel: the cancel flag, the device handle and type, and the
// two std::string helpers the C++/CLI runtime code calls (on the 24-byte std.NativeBuffer: 16 inline bytes, size at 16, capacity at 20).
using System;

internal static unsafe class Module1
{
    internal static int m_bOperationCancelled;

    /* empties the buffer to an inline string of newSize bytes (there is no heap block to free here) */
    internal static void aov(std.NativeBuffer* buffer, bool built, uint newSize)
    {
        byte* b = (byte*)buffer;
        *(int*)(b + 16) = (int)newSize;
        *(int*)(b + 20) = 15;
        b[newSize] = 0;
    }

    /* assigns up to count bytes of source, starting at pos, to target */
    internal static void aot(std.NativeBuffer* target, std.NativeBuffer* source, uint pos, uint count)
    {
        byte* t = (byte*)target, s = (byte*)source;
        uint size = (uint)*(int*)(s + 16);
        if (pos > size)
        {
            throw new ArgumentOutOfRangeException(nameof(pos));
        }
        uint n = Math.Min(count, size - pos);
        for (uint i = 0; i < n; i++)
        {
            t[i] = s[pos + i];
        }
        aov(target, false, n);
    }
}

internal struct ICxAudioHidDev
{
}

internal enum _CXHID_AUDIO_DEVTYPE
{
    CXAUDIO_DEVTYPE_UNKNOWN,
    CXAUDIO_DEVTYPE_ANALOG_HANDSET,
    CXAUDIO_DEVTYPE_CALBELIA_BASE,
    CXAUDIO_DEVTYPE_CYGNET_USB_DEVICE,
    CXAUDIO_DEVTYPE_GENERIC_NOVOICE,
    CXAUDIO_DEVTYPE_CODELOC_SLAVE,
    CXAUDIO_DEVTYPE_CYGNET_CENTRALIS_FX,
    CXAUDIO_DEVTYPE_NYX_DEVICE
}
