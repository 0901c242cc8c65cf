// Stand-in for the firmware of the simulated devices: how a device answers the diag, diagex, AVR and
// bootloader packets that Common.DiagHelper builds (the layouts are described there), from the state it keeps.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace EliteUSB
{
    public partial class SimulatedDevice
    {
        // Command codes, as in Common.DiagHelper.
        private const byte QUERY_VERSION = 0x40, QUERY_BT_VERSION = 0x41, QUERY_CNX_VERSION = 0x42, QUERY_BUTTONS = 0x43,
            READ_EEPROM = 0x44, WRITE_EEPROM = 0x45, RESET_APPLICATION = 0x46, CHANGE_TO_BOOTLOADER = 0x47, CHANGE_PRESET = 0x48,
            ISD_START = 0x49, ISD_WRITE = 0x4A, ISD_DONE = 0x4B, EXT_ERASE = 0x4C, EXT_ERASE_TIN = 0x4D, EXT_SECTOR_ERASE = 0x4E,
            EXT_WRITE = 0x4F, EXT_SIGN = 0x50, EXT_SIGN_TIN = 0x51, LUD_SYSTEM_TURN_ON = 0x52, CLEAR_BT_PAIRING = 0x53,
            PIC32_QUERY = 0x60, PIC32_ERASE = 0x61, PIC32_WRITE_RECORD = 0x62, PIC32_SIGN = 0x63, PIC32_JUMP_TO_APP = 0x64,
            PIC18_QUERY = 0x68, PIC18_ERASE = 0x69, PIC18_PROGRAM_COMPLETE = 0x6A, PIC18_WRITE = 0x6B, PIC18_READ = 0x6C,
            PIC18_SIGN = 0x6D, PIC18_RESET = 0x6E,
            OZMO_READ = 0x70, OZMO_HEADSET_POWER_ON = 0x71, OZMO_HEADSET_PAIR_START = 0x72, OZMO_TX_POWER_ON = 0x73, OZMO_TX_PAIR_START = 0x74,
            DX_READ_EEPROM = 0x80, DX_WRITE_EEPROM = 0x81, DX_RESET = 0x82, DX_POWER_UP = 0x83, DX_POWER_DOWN = 0x84,
            DX_BT_POWER_OFF = 0x85, DX_FACTORY_DEFAULTS = 0x86, DX_NVMEM_ERASE = 0x87, DX_INIT_PRESET_MAP = 0x88,
            DX_VIPERP_USB_MODE_CNX = 0x89, DX_AUDIO_LOOPBACK = 0x8A, DX_SC_MODE = 0x8B, DX_CHANGE_PRESET = 0x8C, DX_VOLUME = 0x8D,
            DX_SET_EFFECTS = 0x8E, DX_VIPER_MODE = 0x8F, DX_APP_SPECIFIC = 0x90, DX_ENABLE_SHH_MFB = 0x91, DX_ENABLE_MIC_MONITOR = 0x92,
            DX_MIC_MUTE = 0x93, DX_ERASE_EXT_FLASH = 0x94, DX_WRITE_EXT_FLASH = 0x95, DX_AVR_TO_PIC = 0x96, DX_ATTINY_INIT = 0x97,
            DX_ATTINY_WRITE = 0x98, DX_BT_WRITE = 0x99,
            AVR_POWER_ON = 0xC0, AVR_POWER_OFF = 0xC1, AVR_QUERY_VERSION = 0xC2, AVR_TO_BOOTLOADER = 0xC3, AVR_RESET = 0xC4,
            AVR_PAIR_START = 0xC5, AVR_MAC_STATE = 0xC6, AVR_MEMORY_PEEK = 0xC7, AVR_JAGUAR_PROMPTS = 0xC8,
            AVRBL_CHIP_ID = 0xD0, AVRBL_SELECT_CHIP = 0xD1, AVRBL_ENTER_PROGRAMMING = 0xD2, AVRBL_SET_ADDRESS = 0xD3, AVRBL_SYNC = 0xD5, AVRBL_ERASE_BLOCK = 0xD4, AVRBL_READ_BLOCK = 0xD6,
            AVRBL_READ_BUFFER = 0xD7, AVRBL_LOAD_BUFFER = 0xD8, AVRBL_WRITE_BLOCK = 0xD9;

        private const byte ACK = 0x02, HEADSET = 1, PAIRED_HEADSET = 2, ERROR = 0xFF;

        /// <summary>An application image keeps its version at this flash address: major, minor, release (high, low).</summary>
        public const int FirmwareVersionAddress = 0x100;

        /// <summary>
        /// Ids of the settings in <see cref="Settings"/>: app-specific settings use their own id (0-255); volume channels,
        /// preset paths and effects add their sub-command to these bases; the rest is state that settings replies report.
        /// </summary>
        public const int VolumeSetting = 0x100, PresetSetting = 0x200, EffectSetting = 0x300, ScModeSetting = 0x400,
            ShhMfbSetting = 0x500, MicMonitorSetting = 0x600, MicMuteSetting = 0x700, PromptsLevelSetting = 0x800,
            LoopbackSetting = 0x900, ConnectionState = 0xA00, BatteryLevel = 0xB00, JackAttached = 0xC00,
            HeadsetDetected = 0xD00, SpdifConnected = 0xE00, ViperMode = 0xF00;

        /// <summary>Where a settings reply of each product's firmware puts each setting (setting id to reply offset).</summary>
        private static readonly Dictionary<int, Dictionary<int, int>> SettingsLayouts = new Dictionary<int, Dictionary<int, int>>
        {
            { 8558, new Dictionary<int, int> { { 0x02, 5 }, { 0x03, 6 }, { 0x01, 7 }, { 0x15, 15 }, { 0x24, 20 }, { 0x22, 21 }, { SpdifConnected, 22 }, { 0x2B, 23 } } },
            { 8556, new Dictionary<int, int> { { 0x02, 5 }, { 0x03, 6 }, { 0x01, 7 }, { 0x15, 15 }, { 0x24, 20 }, { 0x2B, 22 } } },
            { 8525, new Dictionary<int, int> { { 0x02, 4 }, { 0x03, 5 }, { 0x04, 6 }, { 0x06, 7 }, { 0x07, 8 }, { 0x08, 9 }, { 0x0A, 10 }, { HeadsetDetected, 11 }, { 0x0D, 12 } } },
            { 8571, ViperXLayout() },
            { 8572, ViperXLayout() },
            { 8576, new Dictionary<int, int> { { VolumeSetting + 4, 5 }, { VolumeSetting + 1, 6 }, { ConnectionState, 11 } } },
            { 8578, new Dictionary<int, int> { { BatteryLevel, 10 }, { JackAttached, 16 } } },
            { 8581, new Dictionary<int, int> { { 0x02, 5 }, { 0x03, 6 } } },
            { 8583, new Dictionary<int, int> { { 0x03, 6 } } },
            { 8553, new Dictionary<int, int> { { 0x02, 5 }, { 0x03, 6 } } },
            { 8482, new Dictionary<int, int> { { 0x02, 5 }, { 0x15, 15 } } },
            { 8485, new Dictionary<int, int> { { 0x02, 5 }, { 0x15, 15 } } },
            { 8514, new Dictionary<int, int> { { 0x02, 5 }, { 0x15, 15 } } },
            { 8517, new Dictionary<int, int> { { 0x02, 5 }, { 0x15, 15 } } },
        };

        private static Dictionary<int, int> ViperXLayout()
        {
            return new Dictionary<int, int> { { VolumeSetting + 4, 5 }, { VolumeSetting + 1, 6 }, { PresetSetting + 1, 7 }, { EffectSetting + 0, 8 },
                { VolumeSetting + 5, 13 }, { VolumeSetting + 0, 15 }, { EffectSetting + 2, 20 }, { EffectSetting + 1, 23 }, { PresetSetting + 0, 25 },
                { VolumeSetting + 2, 26 }, { VolumeSetting + 3, 27 }, { ViperMode, 29 } };
        }

        /// <summary>Next-gen firmware reports its version as binary bytes, older firmware as ASCII digits.</summary>
        public bool NextGenVersioning;
        /// <summary>Products whose LightXU firmware reports major, minor and release as binary bytes.</summary>
        private static readonly int[] LightXUProducts = { 1318, 8585, 8590, 8699, 8741, 8743 };
        /// <summary>Firmware API level: from 2.5 on the Bluetooth version is reported as numbers, before as text.</summary>
        public float ApiLevel = 2.5f;
        public int[] BootloaderVersion = { 1, 0 };
        /// <summary>Ids the device re-attaches under in bootloader mode and as application. Leaving the application
        /// keeps its ids here, and leaving the bootloader keeps the bootloader's; while the other mode's product id
        /// is 0 a reset to that mode restarts the device under its present ids.</summary>
        public int BootloaderVendorId, BootloaderProductId, ApplicationVendorId, ApplicationProductId;
        public int ReattachDelayMillis = 200;
        public bool PoweredOn = true;
        public bool IsPairing;
        public Dictionary<int, byte> Settings = new Dictionary<int, byte>();
        /// <summary>External SPI flash; the tinnitus image lives from SecondFlashAddress on.</summary>
        public byte[] ExternalFlash = Erased(0x80000);
        public int SecondFlashAddress = 0x40000;
        public bool ExternalFlashSigned, SecondFlashSigned;
        /// <summary>The voice prompts last streamed to the ISD chip.</summary>
        public byte[] VoicePrompts = new byte[0];
        public byte[] TinyFlash = Erased(0x2000);
        /// <summary>The Bluetooth module's firmware and its EEPROM, as the diagex Bluetooth writes left them.</summary>
        public byte[] BluetoothFlash = Erased(0x80000), BluetoothEeprom = Erased(0x8000);
        /// <summary>AVR data memory that memory peeks read, and the AVR chip id its bootloader reports.</summary>
        public byte[] Memory = new byte[0x10000];
        public byte AvrChipId = 0x0C;

        private List<byte> isdWrite = new List<byte>();
        private int pendingEepromAddress = -1, pendingEepromLength;
        private int extendedAddress, avrAddress;
        private byte[] avrBuffer = new byte[4096];

        /// <summary>
        /// Returns the reply to a packet written to the device, or null when it sends none. A packet the device
        /// cannot carry out (unknown, for the other mode, out of range) gets 0xFF at [0].
        /// </summary>
        public byte[] Answer(byte[] packet)
        {
            lock (this)
            {
                try
                {
                    if (pendingEepromAddress >= 0)
                    {
                        // the data of a legacy EEPROM write
                        Array.Copy(packet, 0, Eeprom, pendingEepromAddress, pendingEepromLength);
                        pendingEepromAddress = -1;
                        return null;
                    }
                    if (packet.Length == 62 && packet[0] == 1)
                    {
                        return AnswerCnxBridge(packet);
                    }
                    byte command = packet[0];
                    bool forBootloader = (command >= PIC32_QUERY && command <= PIC18_RESET) || command >= AVRBL_CHIP_ID;
                    if (forBootloader != IsBootloader && command != AVR_RESET)
                    {
                        return Error();
                    }
                    if (command >= DX_READ_EEPROM && command <= DX_BT_WRITE)
                    {
                        return AnswerDiagex(packet);
                    }
                    return command >= AVR_POWER_ON ? AnswerAvr(packet) : AnswerDiag(packet);
                }
                catch (ArgumentException)
                {
                    return Error();
                }
                catch (IndexOutOfRangeException)
                {
                    return Error();
                }
            }
        }

        private static byte[] Error()
        {
            byte[] reply = new byte[64];
            reply[0] = ERROR;
            return reply;
        }

        private static byte[] Reply(byte[] packet, int length = 64)
        {
            byte[] reply = new byte[Math.Max(64, length)];
            reply[0] = packet[0];
            return reply;
        }

        private static byte[] Ack(byte[] packet, byte error = 0)
        {
            byte[] reply = Reply(packet);
            reply[2] = ACK;
            reply[3] = error;
            return reply;
        }

        private static int Be32(byte[] bytes, int index)
        {
            return bytes[index] << 24 | bytes[index + 1] << 16 | bytes[index + 2] << 8 | bytes[index + 3];
        }

        private byte[] AnswerDiag(byte[] packet)
        {
            byte[] reply = Reply(packet);
            int[] v = FirmwareVersion;
            switch (packet[0])
            {
                case QUERY_VERSION:
                    if (NextGenVersioning)
                    {
                        reply[2] = (byte)v[0];
                        reply[3] = (byte)v[1];
                        reply[4] = (byte)(v[2] >> 8);
                        reply[5] = (byte)v[2];
                    }
                    else if (LightXUProducts.Contains(ProductId))
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            reply[2 + i] = (byte)v[i];
                        }
                    }
                    else
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            reply[2 + i] = reply[29 + i] = (byte)('0' + v[i]);
                        }
                    }
                    return reply;
                case QUERY_BT_VERSION:
                    if (ApiLevel >= 2.5f)
                    {
                        int[] parts = BluetoothVersion.Split('.').Select(int.Parse).ToArray();
                        reply[4] = (byte)parts[0];
                        reply[5] = (byte)(parts.Length > 1 ? parts[1] : 0);
                    }
                    else
                    {
                        Encoding.ASCII.GetBytes(BluetoothVersion).CopyTo(reply, 1);
                    }
                    return reply;
                case QUERY_CNX_VERSION:
                    string[] cnx = CnxFirmwareVersion.Split('-', '.');
                    for (int i = 0; i < cnx.Length && i < 4; i++)
                    {
                        reply[2 + 4 * i] = Convert.ToByte(cnx[i], 16);
                    }
                    return reply;
                case QUERY_BUTTONS:
                    reply = (byte[])Buttons.Clone();
                    reply[0] = packet[0];
                    return reply;
                case READ_EEPROM:
                    reply = new byte[packet[3]];
                    Array.Copy(Eeprom, packet[1] << 8 | packet[2], reply, 0, reply.Length);
                    return reply;
                case WRITE_EEPROM:
                    pendingEepromAddress = packet[1] << 8 | packet[2];
                    pendingEepromLength = packet[3];
                    return null;
                case RESET_APPLICATION:
                case PIC32_JUMP_TO_APP:
                case PIC18_RESET:
                    Reattach(false);
                    return null;
                case CHANGE_TO_BOOTLOADER:
                    Reattach(true);
                    return null;
                case CHANGE_PRESET:
                    Settings[PresetSetting + packet[2]] = packet[1];
                    return null;
                case ISD_START:
                    isdWrite = new List<byte>();
                    return null;
                case ISD_WRITE:
                    isdWrite.AddRange(packet.Skip(2).Take(packet[1]));
                    return null;
                case ISD_DONE:
                    VoicePrompts = isdWrite.ToArray();
                    return null;
                case EXT_ERASE:
                    Erase(ExternalFlash, 0, SecondFlashAddress);
                    return Ack(packet);
                case EXT_ERASE_TIN:
                    Erase(ExternalFlash, SecondFlashAddress, ExternalFlash.Length - SecondFlashAddress);
                    return Ack(packet);
                case EXT_SECTOR_ERASE:
                    int size = packet[1] == 0 ? 0x8000 : packet[1] == 1 ? 0x10000 : ExternalFlash.Length;
                    Erase(ExternalFlash, packet[1] == 2 ? 0 : Be32(packet, 2), size);
                    return Ack(packet);
                case EXT_WRITE:
                    Array.Copy(packet, 5, ExternalFlash, Be32(packet, 1), 32);
                    return Ack(packet);
                case EXT_SIGN:
                    ExternalFlashSigned = true;
                    return Ack(packet);
                case EXT_SIGN_TIN:
                    SecondFlashSigned = true;
                    return Ack(packet);
                case LUD_SYSTEM_TURN_ON:
                    PoweredOn = true;
                    return null;
                case CLEAR_BT_PAIRING:
                    PairedProductId = 0;
                    return Ack(packet);
                case PIC32_QUERY:
                case PIC18_QUERY:
                    reply[2] = (byte)BootloaderVersion[0];
                    reply[3] = (byte)BootloaderVersion[1];
                    return reply;
                case PIC32_ERASE:
                    Erase(Flash, 0, Flash.Length);
                    return Ack(packet);
                case PIC32_WRITE_RECORD:
                    return Ack(packet, WriteRecord(Flash, packet.Skip(2).Take(packet[1]).ToArray(), true) ? (byte)0 : (byte)1);
                case PIC32_SIGN:
                    return Ack(packet);
                case PIC18_ERASE:
                    Erase(Flash, 0, Flash.Length);
                    return null;
                case PIC18_PROGRAM_COMPLETE:
                case PIC18_SIGN:
                    return null;
                case PIC18_WRITE:
                    Array.Copy(packet, 6, Flash, Be32(packet, 1), packet[5]);
                    return null;
                case PIC18_READ:
                    Array.Copy(packet, 1, reply, 1, 5);
                    Array.Copy(Flash, Be32(packet, 1), reply, 6, packet[5]);
                    return reply;
                case OZMO_READ:
                    reply[3] = (byte)(PairedProductId != 0 ? 0 : IsPairing ? 1 : 2);
                    return reply;
                case OZMO_HEADSET_POWER_ON:
                case OZMO_TX_POWER_ON:
                    PoweredOn = true;
                    return Ack(packet);
                case OZMO_HEADSET_PAIR_START:
                case OZMO_TX_PAIR_START:
                    StartPairing();
                    return Ack(packet);
            }
            return Error();
        }

        private byte[] AnswerDiagex(byte[] packet)
        {
            if (packet[1] == PAIRED_HEADSET)
            {
                // passed on over the wireless link, to the partner as its own destination
                SimulatedDevice partner = PairedProductId == 0 ? null : Plugged.FirstOrDefault(d => d.ProductId == PairedProductId);
                byte[] forwarded = (byte[])packet.Clone();
                forwarded[1] = HEADSET;
                return partner == null ? null : partner.Answer(forwarded);
            }
            byte[] payload = packet.Skip(4).Take(packet[3]).ToArray();
            byte[] reply = Reply(packet, packet[0] == DX_READ_EEPROM ? 7 + payload[2] : 64);
            reply[1] = packet[2];
            reply[2] = ACK;
            reply[3] = ACK;
            switch (packet[0])
            {
                case DX_READ_EEPROM:
                    Array.Copy(payload, 0, reply, 4, 3);
                    Array.Copy(Eeprom, payload[0] << 8 | payload[1], reply, 7, payload[2]);
                    return reply;
                case DX_WRITE_EEPROM:
                    Array.Copy(payload, 3, Eeprom, payload[0] << 8 | payload[1], payload[2]);
                    Array.Copy(payload, 0, reply, 4, 3);
                    return reply;
                case DX_RESET:
                    Reattach(false);
                    return reply;
                case DX_POWER_UP:
                    PoweredOn = true;
                    return reply;
                case DX_POWER_DOWN:
                    PoweredOn = false;
                    return reply;
                case DX_FACTORY_DEFAULTS:
                case DX_NVMEM_ERASE:
                    Settings.Clear();
                    return reply;
                case DX_BT_POWER_OFF:
                case DX_INIT_PRESET_MAP:
                case DX_VIPERP_USB_MODE_CNX:
                    return reply;
                case DX_AUDIO_LOOPBACK:
                    Settings[LoopbackSetting] = payload[0];
                    return reply;
                case DX_SC_MODE:
                    Settings[ScModeSetting] = payload[0];
                    return reply;
                case DX_CHANGE_PRESET:
                    Settings[PresetSetting + payload[0]] = payload[1];
                    return SettingsReply(reply, packet[0]);
                case DX_VOLUME:
                    Settings[VolumeSetting + payload[0]] = payload[1];
                    return SettingsReply(reply, packet[0]);
                case DX_SET_EFFECTS:
                    Settings[EffectSetting + payload[0]] = payload[1];
                    return SettingsReply(reply, packet[0]);
                case DX_VIPER_MODE:
                    Mode = payload[0];
                    return null;
                case DX_APP_SPECIFIC:
                    if (payload.Length > 1)
                    {
                        Settings[payload[0]] = payload[1];
                    }
                    return SettingsReply(reply, payload[0]);
                case DX_ENABLE_SHH_MFB:
                    Settings[ShhMfbSetting] = payload[0];
                    return SettingsReply(reply, packet[0]);
                case DX_ENABLE_MIC_MONITOR:
                    // the headset does not answer this one
                    Settings[MicMonitorSetting] = payload[0];
                    return null;
                case DX_MIC_MUTE:
                    Settings[MicMuteSetting] = payload[0];
                    return SettingsReply(reply, packet[0]);
                case DX_ERASE_EXT_FLASH:
                    Erase(ExternalFlash, 0, SecondFlashAddress);
                    return reply;
                case DX_WRITE_EXT_FLASH:
                    Array.Copy(payload, 7, ExternalFlash, Be32(payload, 0), payload[4] << 8 | payload[5]);
                    return reply;
                case DX_AVR_TO_PIC:
                    // [5] 0x70: power, [6] on/off; [5] 0x40: start pairing
                    if (payload[5] == 0x70)
                    {
                        PoweredOn = payload[6] != 0;
                    }
                    else if (payload[5] == 0x40)
                    {
                        StartPairing();
                    }
                    return reply;
                case DX_ATTINY_INIT:
                    Erase(TinyFlash, 0, TinyFlash.Length);
                    return reply;
                case DX_ATTINY_WRITE:
                    reply[3] = WriteRecord(TinyFlash, payload, false) ? ACK : ERROR;
                    return reply;
                case DX_BT_WRITE:
                    // target (0 firmware, 1 EEPROM), address, length, data
                    Array.Copy(payload, 6, payload[0] == 0 ? BluetoothFlash : BluetoothEeprom, Be32(payload, 1), payload[5]);
                    return reply;
            }
            return Error();
        }

        /// <summary>The reply to a settings command: the command at [4], then each setting at its place in the product's layout.</summary>
        private byte[] SettingsReply(byte[] reply, byte command)
        {
            reply[4] = command;
            Dictionary<int, int> layout;
            if (SettingsLayouts.TryGetValue(ProductId, out layout))
            {
                foreach (KeyValuePair<int, int> place in layout)
                {
                    byte value;
                    Settings.TryGetValue(place.Key, out value);
                    reply[place.Value] = place.Key == ConnectionState ? (byte)(PairedProductId != 0 ? 5 : 0) : place.Key == ViperMode ? Mode : value;
                }
            }
            return reply;
        }

        private byte[] AnswerAvr(byte[] packet)
        {
            byte[] reply = Reply(packet);
            Array.Copy(packet, 2, reply, 2, 9);
            int address = packet[2] << 16 | packet[3] << 8 | packet[4];
            int length = packet[5] << 8 | packet[6];
            switch (packet[0])
            {
                case AVR_POWER_ON:
                    PoweredOn = true;
                    return reply;
                case AVR_POWER_OFF:
                    PoweredOn = false;
                    return reply;
                case AVR_QUERY_VERSION:
                    // ASCII digits from [9], ended by ','
                    for (int i = 0; i < 3; i++)
                    {
                        reply[9 + i] = (byte)('0' + FirmwareVersion[i]);
                    }
                    reply[12] = (byte)',';
                    return reply;
                case AVR_TO_BOOTLOADER:
                    Reattach(true);
                    return null;
                case AVR_RESET:
                    Reattach(false);
                    return null;
                case AVR_PAIR_START:
                    StartPairing();
                    return reply;
                case AVR_MAC_STATE:
                    // MAC context state: 1 active (linked), 2 pairing, 4 standby
                    reply[11] = (byte)(PairedProductId != 0 ? 1 : IsPairing ? 2 : 4);
                    return reply;
                case AVR_MEMORY_PEEK:
                    Array.Copy(Memory, address, reply, 11, length);
                    return reply;
                case AVR_JAGUAR_PROMPTS:
                    Settings[PromptsLevelSetting] = packet[11];
                    return null;
                case AVRBL_CHIP_ID:
                    reply[11] = AvrChipId;
                    return reply;
                case AVRBL_SELECT_CHIP:
                case AVRBL_ENTER_PROGRAMMING:
                case AVRBL_SYNC:
                    return null;
                case AVRBL_SET_ADDRESS:
                    avrAddress = address;
                    return null;
                case AVRBL_ERASE_BLOCK:
                    Erase(Flash, avrAddress, length);
                    return null;
                case AVRBL_READ_BLOCK:
                    Array.Copy(Flash, avrAddress, avrBuffer, 0, length);
                    return null;
                case AVRBL_READ_BUFFER:
                    Array.Copy(avrBuffer, address, reply, 11, length);
                    return reply;
                case AVRBL_LOAD_BUFFER:
                    Array.Copy(packet, 11, avrBuffer, address, length);
                    return null;
                case AVRBL_WRITE_BLOCK:
                    Array.Copy(avrBuffer, 0, Flash, avrAddress, length);
                    return null;
            }
            return Error();
        }

        /// <summary>
        /// A CNX bridge packet: [4..5] protocol and [6..9] command (little-endian), then up to 16 bytes for the MCU
        /// behind the codec, which answers them as its own packet. The bridge's reset restarts the device.
        /// </summary>
        private byte[] AnswerCnxBridge(byte[] packet)
        {
            if ((packet[4] | packet[5] << 8) == 63 && BitConverter.ToUInt32(packet, 6) == 0xb3310300)
            {
                Reattach(false);
                return null;
            }
            byte[] inner = new byte[64];
            Array.Copy(packet, 10, inner, 0, 16);
            return Answer(inner);
        }

        /// <summary>
        /// Writes one Intel-HEX record (length, address, type, data, checksum); extended linear address records set
        /// the upper address when the memory honours them. False for a bad checksum.
        /// </summary>
        private bool WriteRecord(byte[] memory, byte[] record, bool extendedAddressing)
        {
            if (record.Aggregate(0, (sum, b) => sum + b) % 256 != 0)
            {
                return false;
            }
            int length = record[0];
            int address = record[1] << 8 | record[2];
            if (record[3] == 4 && extendedAddressing)
            {
                extendedAddress = (record[4] << 8 | record[5]) << 16;
            }
            else if (record[3] == 0)
            {
                Array.Copy(record, 4, memory, (extendedAddressing ? extendedAddress : 0) + address, length);
            }
            return true;
        }

        private static void Erase(byte[] memory, int start, int length)
        {
            for (int i = start; i < start + length; i++)
            {
                memory[i] = 0xFF;
            }
        }

        /// <summary>Starts pairing; two powered devices that are pairing at once link with each other.</summary>
        private void StartPairing()
        {
            if (!PoweredOn)
            {
                return;
            }
            IsPairing = true;
            SimulatedDevice partner = Plugged.FirstOrDefault(d => d != this && d.IsPairing);
            if (partner != null)
            {
                PairedProductId = partner.ProductId;
                partner.PairedProductId = ProductId;
                IsPairing = partner.IsPairing = false;
            }
        }

        /// <summary>
        /// Leaves the bus and comes back after ReattachDelayMillis in bootloader mode or as application (under the
        /// ids kept for that mode). An application started from a programmed flash reports the image's version.
        /// </summary>
        private void Reattach(bool toBootloader)
        {
            Thread restart = new Thread(() =>
            {
                Thread.Sleep(20);
                Unplug();
                lock (this)
                {
                    if (toBootloader && !IsBootloader && BootloaderProductId != 0)
                    {
                        ApplicationVendorId = VendorId;
                        ApplicationProductId = ProductId;
                        VendorId = BootloaderVendorId != 0 ? BootloaderVendorId : VendorId;
                        ProductId = BootloaderProductId;
                        IsBootloader = true;
                    }
                    else if (!toBootloader && IsBootloader && ApplicationProductId != 0)
                    {
                        BootloaderVendorId = VendorId;
                        BootloaderProductId = ProductId;
                        VendorId = ApplicationVendorId != 0 ? ApplicationVendorId : VendorId;
                        ProductId = ApplicationProductId;
                        IsBootloader = false;
                        byte[] version = Flash.Skip(FirmwareVersionAddress).Take(4).ToArray();
                        if (version.Any(b => b != 0xFF))
                        {
                            FirmwareVersion = new[] { (int)version[0], version[1], version[2] << 8 | version[3], 0 };
                        }
                    }
                }
                Thread.Sleep(ReattachDelayMillis);
                Plug();
            });
            restart.IsBackground = true;
            restart.Start();
        }
    }
}
