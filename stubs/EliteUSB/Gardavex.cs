// Stand-in for EliteUSB.Gardavex: the Airoha "RACE" command channel (over HID) of a plugged EliteUSB.SimulatedDevice,
// and the Xbox GIP game-controller helper.
namespace EliteUSB.Gardavex
{
    public enum AppCommandReportCode
    {
        READY_FOR_APP,
        READY_FOR_BATCH,
        READY_FOR_HID,
        GRAPH_UPDATE_STAT,
        READY_FOR_OTA,
        PLAYBACK_STAT
    }

    /// <summary>
    /// RACE commands. A request is [0x05, 0x5A, length (2, LE), race id (2, LE), payload]; the reply is
    /// [0x05, 0x5B, length, race id, status, 0, 0, value], so the value is at byte 9. Null when the device is gone.
    /// </summary>
    public class RaceCommand
    {
        internal const ushort SetSidetone = 0x0F01, GetSidetone = 0x0F02, SetVoicePrompt = 0x0F03, GetVoicePrompt = 0x0F04, AppKey = 0x0F05, AppCommand = 0x0F06;

        private readonly SimulatedDevice device;

        internal RaceCommand(SimulatedDevice device)
        {
            this.device = device;
        }

        protected byte[] Send(ushort raceId, params byte[] payload)
        {
            byte[] request = new byte[6 + payload.Length];
            request[0] = 0x05;
            request[1] = 0x5A;
            request[2] = (byte)(payload.Length + 2);
            request[4] = (byte)raceId;
            request[5] = (byte)(raceId >> 8);
            payload.CopyTo(request, 6);
            return device.IsPlugged ? device.AnswerRace(request) : null;
        }

        public byte[] SetSideToneLevel(int level) { return Send(SetSidetone, (byte)level); }
        public byte[] GetSideToneLevel() { return Send(GetSidetone); }
        public byte[] SetVPLevel(int level) { return Send(SetVoicePrompt, (byte)level); }
        public byte[] GetVPLevel() { return Send(GetVoicePrompt); }
    }

    public class RaceDevice : RaceCommand
    {
        internal RaceDevice(SimulatedDevice device) : base(device)
        {
        }

        /// <summary>Sends an app key code; with withRead the reply must report success.</summary>
        public bool AppkeyCode(ushort code, bool withRead = true)
        {
            byte[] reply = Send(AppKey, (byte)code, (byte)(code >> 8));
            return reply != null && (!withRead || reply[6] == 0);
        }

        /// <summary>Sends an app command code and returns the report code the device answers, or -1.</summary>
        public int AppCommandCode(ushort code)
        {
            byte[] reply = Send(AppCommand, (byte)code, (byte)(code >> 8));
            return reply == null ? -1 : reply[9];
        }
    }

    /// <summary>Creates the Xbox GIP game controller of a headset (a count of the controllers created here).</summary>
    public class GardavexGipManager
    {
        private int controllers;

        public static GardavexGipManager Inst { get; } = new GardavexGipManager();

        public void CreateGameController()
        {
            controllers++;
        }
    }
}
