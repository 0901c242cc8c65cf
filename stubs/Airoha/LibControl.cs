// Stand-in for Common.Gardavex.LibControl, the wrapper of the chip vendor's native HID SDK: connects to the Airoha chip
// of a plugged EliteUSB.SimulatedDevice, runs DFU, reports its version and sets sidetone, answering through the
// registered callbacks. DFU image format of the stand-in: the ASCII line "ABFW <a.b.c.d>\n" followed by the image
// (at least one byte).
using System;
using System.IO;
using System.Text;
using System.Threading;
using EliteUSB;

namespace Common.Gardavex
{
    public static class LibControl
    {
        public delegate void SDK_ResultCallback(int statusCode, int msgID, string msg);
        public delegate void SDK_ApiResultCallback(Result result);

        public struct Result
        {
            public int msgID;
            public int statusCode;
            public double extra1;
            public double extra2;
            public char[] extra3;
        }

        public struct EqParameter
        {
            public int bandType;
            public double gainValue, frequency, qValue;

            public EqParameter(int bandType, double gainValue, double frequency, double qValue)
            {
                this.bandType = bandType;
                this.gainValue = gainValue;
                this.frequency = frequency;
                this.qValue = qValue;
            }
        }

        public struct EqPayload
        {
            public int index, bandCount, sampleRate;
            public double calibration, leftGain, rightGain;
            public EqParameter[] parameters;

            public EqPayload(int index, int bandCount, int sampleRate, double calibration, double leftGain, double rightGain, EqParameter[] parameters)
            {
                this.index = index;
                this.bandCount = bandCount;
                this.sampleRate = sampleRate;
                this.calibration = calibration;
                this.leftGain = leftGain;
                this.rightGain = rightGain;
                this.parameters = parameters;
            }
        }

        public struct EqSettings
        {
            public int categoryId, status;
            public EqPayload[] payload;
        }

        public struct GestureSettings
        {
            public int side_id;
            public int single_tap_left_action, double_tap_left_action, long_press_left_action, triple_tap_left_action, dlong_left_action;
            public int single_tap_right_action, double_tap_right_action, long_press_right_action, triple_tap_right_action, dlong_right_action;
        }

        private const string Magic = "ABFW ";
        private static SimulatedDevice device;
        private static int deviceType = (int)GardavexDeviceType.UNKNOWN;
        private static string agentFilepath;
        private static SDK_ResultCallback resultCallback;
        private static SDK_ApiResultCallback apiResultCallback;

        /// <summary>The type set before initialize while connected, else -1 (UNKNOWN).</summary>
        public static int getConnectedDeviceType()
        {
            return device == null ? (int)GardavexDeviceType.UNKNOWN : deviceType;
        }

        public static void setConnectedDeviceType(byte type)
        {
            deviceType = type;
        }

        /// <summary>1 when the device with these ids is plugged, else 0.</summary>
        public static int initialize(ushort vid, ushort pid)
        {
            device = SimulatedDevice.Find(vid, pid);
            return device == null ? 0 : 1;
        }

        public static void close()
        {
            device = null;
        }

        public static void registerUpdateResultCallback(SDK_ResultCallback callback)
        {
            resultCallback = callback;
        }

        public static void registerUpdateApiResultCallback(SDK_ApiResultCallback callback)
        {
            apiResultCallback = callback;
        }

        public static void requestDFUInfo()
        {
            SimulatedDevice connected = device;
            Report(connected == null ? StatusCode.STATUS_FAIL : StatusCode.STATUS_SUCCESS, MessageID.QUERY_SINGLE_FOTA_INFO, connected == null ? "Not connected" : connected.GardavexVersion);
        }

        /// <summary>The chip's minimum battery level for DFU; the simulated chip has no battery.</summary>
        public static void setBatteryLevel(int level)
        {
        }

        public static void setDfuAgentFilepath(string path)
        {
            agentFilepath = path;
        }

        /// <summary>The partner earbud's image; the simulated chip has no partner.</summary>
        public static void setDfuPartnerFilepath(string path)
        {
        }

        /// <summary>Sends the agent image to the chip in the background: progress in percent, then STATUS_REBOOT when it waits to be applied.</summary>
        public static void startDataTransfer()
        {
            SimulatedDevice connected = device;
            string path = agentFilepath;
            ThreadPool.QueueUserWorkItem(state =>
            {
                byte[] file = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
                int end = Array.IndexOf(file, (byte)'\n');
                if (connected == null || end <= Magic.Length || Encoding.ASCII.GetString(file, 0, Magic.Length) != Magic || end + 1 == file.Length)
                {
                    Report(StatusCode.STATUS_FAIL, MessageID.DFU_FAIL, connected == null ? "Not connected" : "Invalid firmware file");
                    return;
                }
                for (int percent = 10; percent <= 100; percent += 10)
                {
                    if (!connected.IsPlugged)
                    {
                        Report(StatusCode.STATUS_FAIL, MessageID.DFU_FAIL, "Device disconnected");
                        return;
                    }
                    Report(StatusCode.STATUS_NOTIFY, MessageID.PROGRESS, percent.ToString());
                }
                connected.GardavexPendingVersion = Encoding.ASCII.GetString(file, Magic.Length, end - Magic.Length);
                Report(StatusCode.STATUS_REBOOT, MessageID.INTEGRITY_CHECK_SUCCESS, "Transfer complete");
            });
        }

        /// <summary>Applies the transferred image: the chip then reports DFU success and its new version.</summary>
        public static void applyNewFirmware(int level)
        {
            SimulatedDevice connected = device;
            if (connected == null || connected.GardavexPendingVersion == null)
            {
                Report(StatusCode.STATUS_FAIL, MessageID.DFU_FAIL, "No firmware to apply");
                return;
            }
            connected.GardavexVersion = connected.GardavexPendingVersion;
            connected.GardavexPendingVersion = null;
            Report(StatusCode.STATUS_DFU_SUCCESS, MessageID.DFU_SUCCESS, "DFU success");
            Report(StatusCode.STATUS_SUCCESS, MessageID.QUERY_SINGLE_FOTA_INFO, connected.GardavexVersion);
        }

        public static void SetSidetoneLevel(int level)
        {
            if (device != null)
            {
                device.SidetoneLevel = level;
            }
            GetSidetoneLevel();
        }

        public static void GetSidetoneLevel()
        {
            SimulatedDevice connected = device;
            apiResultCallback?.Invoke(new Result
            {
                msgID = (int)MessageID.SIDETONE_LEVEL,
                statusCode = (int)(connected == null ? StatusCode.STATUS_FAIL : StatusCode.STATUS_SUCCESS),
                extra1 = connected == null ? 0 : connected.SidetoneLevel,
                extra3 = (connected == null ? "Not connected" : "").ToCharArray()
            });
        }

        private static void Report(StatusCode status, MessageID id, string message)
        {
            resultCallback?.Invoke((int)status, (int)id, message);
        }
    }
}
