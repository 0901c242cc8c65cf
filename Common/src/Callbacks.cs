/*
 * Static helpers that drive a CommonDevice. StartBackGroundThread starts a background reader
 * thread for LongBowTx or Dagger devices, and ToggleMicMute sends a mic mute command and waits for
 * a reply. One static thread field is shared by every call, so starting a reader for any device
 * aborts the one already running.
 */
using Common;
using System.Threading;
using Common.ApiDevices.TwoPointFive;
using Common.ApiDevices.Cnx;

namespace Common
{
    public class Callbacks
    {
        private static Thread bgThread;

        public static void ReadDevice(CommonDevice device)
        {
            device.BackgroundReadBytes();
        }

        public static byte[] TestMessage(CommonDevice device)
        {
            return device.ReadBytes();
        }

        public static void StartBackGroundThread(CommonDevice device)
        {
            // Other container types return without touching the running thread.
            if (device.PropertyContainer is LongBowTx ||
                device.PropertyContainer is Dagger)
            {
                if (bgThread != null) bgThread.Abort();

                bgThread = StartCmdThread(device);

                bgThread.Start();
            }
        }

        public static Thread StartCmdThread(CommonDevice device)
        {
            // IsBackground lets the process exit while this reader is still running.
            return new Thread(() => { ReadDevice(device); }) { IsBackground = true };
        }

        public static void StopThread()
        {
            if (bgThread != null) bgThread.Abort();
        }

        public static bool ToggleMicMute(CommonDevice device, int value)
        {
            // The int is cast to byte, so 256 becomes 0.
            byte[] cmd = DiagHelper.ToggleMicMute((byte)value,
                                device.PropertyContainer.CommandDestination,
                                device.PropertyContainer.CommandSource
                                );

            return WriteThenReadButtonCommand(cmd, device);
        }

        private static bool WriteThenReadButtonCommand(byte[] command, CommonDevice device)
        {
            byte[] response = null;

            if (command == null) return false;

            if (device.WriteBytesBg(command))
            {
                response = device.ReadBytesBg();
                // Any non-null reply counts as success; its bytes are not checked.
                if (response != null)
                    return true;
            }
            return false;
        }
    }
}
