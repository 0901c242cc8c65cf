// Stand-in for the codec maker's native CX HID library (shared by SolraVel and LorsaVel, compiled into each):
// reads a codec patch image and writes it to the CNX codec of a plugged EliteUSB.SimulatedDevice.
// Image format of the stand-in: the ASCII line "CXFW <version>\n" (e.g. "CXFW 02-05-01") followed by the codec
// image itself (at least one byte). Anything else is not a valid image.
using System;
using System.IO;
using System.Text;
using System.Threading;
using EliteUSB;

internal static class CxHidLibrary
{
    private const string Magic = "CXFW ";
    private const int BlockSize = 64;
    private const int AnalogHandset = 1;

    /// <summary>Returns the image's version and its codec image, or null when the file is not a valid image.</summary>
    internal static string ReadImage(string path, out byte[] image)
    {
        image = null;
        byte[] file = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
        int end = Array.IndexOf(file, (byte)'\n');
        if (end <= Magic.Length || Encoding.ASCII.GetString(file, 0, Magic.Length) != Magic || end + 1 == file.Length)
        {
            return null;
        }
        image = new byte[file.Length - end - 1];
        Array.Copy(file, end + 1, image, 0, image.Length);
        return Encoding.ASCII.GetString(file, Magic.Length, end - Magic.Length);
    }

    /// <summary>
    /// Writes the image to the codec block by block, reporting progress; afterwards the codec reports the image's
    /// version (as its patch version on an analog handset). Returns null on success, else why it stopped.
    /// </summary>
    internal static string Flash(SimulatedDevice device, string version, byte[] image, Func<bool> cancelled, Action<float> progress)
    {
        byte[] written = new byte[image.Length];
        for (int offset = 0; offset < image.Length; offset += BlockSize)
        {
            if (cancelled())
            {
                return "Firmware update cancelled";
            }
            if (!device.IsPlugged)
            {
                return "Device disconnected during the firmware update";
            }
            int count = Math.Min(BlockSize, image.Length - offset);
            Array.Copy(image, offset, written, offset, count);
            progress((float)(offset + count) / image.Length);
        }
        device.CnxFlash = written;
        if (device.CnxDeviceType == AnalogHandset)
        {
            device.CnxPatchVersion = version;
        }
        else
        {
            device.CnxFirmwareVersion = version;
        }
        return null;
    }
}

/// <summary>
/// Progress of one update, reported by the updater's progress thread: it raises each new value until the update
/// ends, whichever of the two threads starts first.
/// </summary>
internal sealed class CxUpdateProgress
{
    private readonly ManualResetEvent ended = new ManualResetEvent(false);
    private float value;

    internal void Set(float progress)
    {
        value = progress;
    }

    internal void End()
    {
        ended.Set();
    }

    internal void Report(Action<float> report)
    {
        float reported = -1f;
        bool done;
        do
        {
            done = ended.WaitOne(20);
            float progress = value;
            if (progress != reported)
            {
                reported = progress;
                report(progress);
            }
        } while (!done);
        ended.Reset();
        value = 0f;
    }
}
