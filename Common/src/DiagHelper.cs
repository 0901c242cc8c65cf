/*
 * Builds the byte packets sent to the devices over four framings: plain diag, routed diagex, AVR
 * application/bootloader, and the ARM accessory protocol. Each packet builder hands its fields to
 * one private framer (Diag, Diagex, Avr or Arm). The framer allocates a zero-filled buffer of at
 * least 64 bytes, writes the header and copies the payload after it. Join, Take, Hi, Lo and Be32
 * shape those payloads. The class holds no state, so builders may be called in any order.
 * Multi-step bootloader sequences come back as lists whose order is the order of sending.
 */
using System;
using System.Collections.Generic;
using Common.Workflow.Nodes;

namespace Common
{
    /// <summary>
    /// Packet builders for the diag/diagex USB protocol of the product's devices.
    /// </summary>
    /// <remarks>
    /// Packets are 64 bytes, longer only when the data needs it. Every reply echoes the command at [0];
    /// 0xFF there means error.
    /// Diag: [0] command, then its parameters; replies carry [2] = 0x02 (ack), [3] = error (0 = none).
    /// Diagex: [0] command, [1] destination, [2] source, [3] payload length, [4..] payload; replies carry
    /// [1] = source, [2] = 0x02 (ack), [3] = 0x02 (done), then the reply payload (an EEPROM read echoes
    /// address and length, so its data starts at [7]; app-specific replies echo the app command at [4]
    /// and carry the settings after it).
    /// AVR: [0] command, [2..4] address (big-endian), [5..6] length, [10] chip id, [11..] data; replies
    /// echo the header with [1] = status (1 = error) and carry their data from [11].
    /// Multi-byte values are big-endian unless noted.
    /// </remarks>
    public static class DiagHelper
    {
        /// <summary>
        /// Minimum packet length. Every framer pads shorter packets with zeros up to it, and a
        /// longer payload grows the packet past it rather than being cut.
        /// </summary>
        private const int REPORT_SIZE = 64;

        // diag commands
        private const byte QUERY_VERSION = 0x40, QUERY_BT_VERSION = 0x41, QUERY_CNX_VERSION = 0x42, QUERY_BUTTONS = 0x43,
            READ_EEPROM = 0x44, WRITE_EEPROM = 0x45, RESET_APPLICATION = 0x46, CHANGE_TO_BOOTLOADER = 0x47, CHANGE_PRESET = 0x48,
            ISD_START = 0x49, ISD_WRITE = 0x4A, ISD_DONE = 0x4B, EXT_ERASE = 0x4C, EXT_ERASE_TIN = 0x4D, EXT_SECTOR_ERASE = 0x4E,
            EXT_WRITE = 0x4F, EXT_SIGN = 0x50, EXT_SIGN_TIN = 0x51, LUD_SYSTEM_TURN_ON = 0x52, CLEAR_BT_PAIRING = 0x53,
            PIC32_QUERY = 0x60, PIC32_ERASE = 0x61, PIC32_WRITE_RECORD = 0x62, PIC32_SIGN = 0x63, PIC32_JUMP_TO_APP = 0x64,
            PIC18_QUERY = 0x68, PIC18_ERASE = 0x69, PIC18_PROGRAM_COMPLETE = 0x6A, PIC18_WRITE = 0x6B, PIC18_READ = 0x6C,
            PIC18_SIGN = 0x6D, PIC18_RESET = 0x6E,
            OZMO_READ = 0x70, OZMO_HEADSET_POWER_ON = 0x71, OZMO_HEADSET_PAIR_START = 0x72, OZMO_TX_POWER_ON = 0x73, OZMO_TX_PAIR_START = 0x74;

        // diagex commands (0x94 and 0x95 are the acks the SST25/ZB25 writers check)
        private const byte DX_READ_EEPROM = 0x80, DX_WRITE_EEPROM = 0x81, DX_RESET = 0x82, DX_POWER_UP = 0x83,
            DX_POWER_DOWN = 0x84, DX_BT_POWER_OFF = 0x85, DX_FACTORY_DEFAULTS = 0x86, DX_NVMEM_ERASE = 0x87,
            DX_INIT_PRESET_MAP = 0x88, DX_VIPERP_USB_MODE_CNX = 0x89, DX_AUDIO_LOOPBACK = 0x8A, DX_SC_MODE = 0x8B,
            DX_CHANGE_PRESET = 0x8C, DX_VOLUME = 0x8D, DX_SET_EFFECTS = 0x8E, DX_VIPER_MODE = 0x8F, DX_APP_SPECIFIC = 0x90,
            DX_ENABLE_SHH_MFB = 0x91, DX_ENABLE_MIC_MONITOR = 0x92, DX_MIC_MUTE = 0x93, DX_ERASE_EXT_FLASH = 0x94,
            DX_WRITE_EXT_FLASH = 0x95, DX_AVR_TO_PIC = 0x96, DX_ATTINY_INIT = 0x97, DX_ATTINY_WRITE = 0x98, DX_BT_WRITE = 0x99;

        // AVR application and bootloader commands
        private const byte AVR_POWER_ON = 0xC0, AVR_POWER_OFF = 0xC1, AVR_QUERY_VERSION = 0xC2, AVR_TO_BOOTLOADER = 0xC3,
            AVR_RESET = 0xC4, AVR_PAIR_START = 0xC5, AVR_MAC_STATE = 0xC6, AVR_MEMORY_PEEK = 0xC7, AVR_JAGUAR_PROMPTS = 0xC8,
            AVRBL_CHIP_ID = 0xD0, AVRBL_SELECT_CHIP = 0xD1, AVRBL_ENTER_PROGRAMMING = 0xD2, AVRBL_SET_ADDRESS = 0xD3,
            AVRBL_ERASE_BLOCK = 0xD4, AVRBL_SYNC = 0xD5, AVRBL_READ_BLOCK = 0xD6, AVRBL_READ_BUFFER = 0xD7,
            AVRBL_LOAD_BUFFER = 0xD8, AVRBL_WRITE_BLOCK = 0xD9;

        /// <summary>
        /// AVR_BLOCK_SIZE is the erase/read/write block and the step of the erase loop.
        /// AVR_READ_SIZE is the byte count of one buffer read. AVR_DATA_OFFSET is where Avr puts
        /// data, matching [11] in the remarks.
        /// </summary>
        private const int AVR_BLOCK_SIZE = 4096, AVR_READ_SIZE = 16, AVR_DATA_OFFSET = 11;

        // ARM accessory protocol: [0..1] protocol, [2..3] size, [4..7] command (little-endian), [8..] data
        private const ushort ARM_PROTOCOL = 0x0001;
        /// <summary>
        /// Written by Arm as four bytes at [4..7] in machine byte order.
        /// </summary>
        private const uint ARM_STORAGE_OPEN = 0x01, ARM_DATA_WRITE = 0x02, ARM_STORAGE_CLOSE = 0x03, ARM_CHECKSUM = 0x04,
            ARM_DATA_INSTALL = 0x05, ARM_ACCESSORY_INFO = 0x06, ARM_SET_SERIAL = 0x07;

        // Application key codes of the Gardavex (RACE) headsets, as hex text.
        public const string POWER_ON_GARDAVEX = "1001";
        public const string RECONNECT_GARDAVEX = "1002";
        public const string MMI_STATUS_GARDAVEX = "1003";

        /// <summary>
        /// These values are cast straight to bytes [2] and [1], so UsbBase and Base are 0,
        /// UsbHeadset and Headset are 1, and PairedHeadset is 2. Reordering members changes what is
        /// sent.
        /// </summary>
        public enum DiagExSrc : byte { UsbBase, UsbHeadset }

        public enum DiagExDst : byte { Base, Headset, PairedHeadset }

        /// <summary>
        /// Cast to the first payload byte of a sector erase, giving 0, 1 or 2.
        /// </summary>
        public enum EraseFlashSubCommand : byte { Sector32k, Sector64k, SectorEraseAll }

        /// <summary>
        /// Sent as the byte right after DX_VOLUME. The member's position, 0 to 5, is the channel
        /// number.
        /// </summary>
        public enum DiagexVolumeSubCommandChannelId : byte
        {
            APPA_DIAG_SUBCMD_VOICE_PROMPT_VOLUME,
            APPA_DIAG_SUBCMD_TONES_VOLUME,
            APPA_DIAG_SUBCMD_STREAM_MIXED_VOLUME,
            APPA_DIAG_SUBCMD_STREAM_MIC_VOLUME,
            APPA_DIAG_SUBCMD_MIC_MONITOR,
            APPA_DIAG_SUBCMD_GAME_CHAT_MIX
        }

        /// <summary>
        /// Sent as the first payload byte of DX_SET_EFFECTS, with the level after it.
        /// </summary>
        public enum DiagexSetEffectsSubCommand : byte { APPA_DIAG_EFFECT_SHH, APPA_DIAG_EFFECT_NOISE_GATE, APPA_DIAG_EFFECT_CHAT_BOOST }

        public enum DiagexPresetPath : byte { DIAGEX_PRESET_SUBCMD_STREAM, DIAGEX_PRESET_SUBCMD_GAME }

        public enum diagExEepromParamId : byte { TIN_LOCKOUT_STATUS }

        #region Packet framing

        /// <summary>
        /// Hi and Lo keep bits 8-15 and 0-7 and drop the rest, so Hi(0x12345) is 0x23 and
        /// Lo(0x12345) is 0x45.
        /// </summary>
        private static byte Hi(uint value) { return (byte)(value >> 8); }

        private static byte Lo(uint value) { return (byte)value; }

        /// <summary>
        /// Most significant byte first, so 0x00012345 gives 00 01 23 45.
        /// </summary>
        private static byte[] Be32(uint value) { return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }; }

        /// <summary>
        /// Concatenates the parts in argument order. Builders use it to lay out header fields and
        /// data before a framer copies them.
        /// </summary>
        private static byte[] Join(params byte[][] parts)
        {
            List<byte> joined = new List<byte>();
            foreach (byte[] part in parts)
            {
                joined.AddRange(part);
            }
            return joined.ToArray();
        }

        /// <summary>
        /// Always returns exactly length bytes: it copies the leading bytes and zero-pads a short
        /// array. Take({1,2}, 4) gives 1 2 0 0, and a longer array is cut.
        /// </summary>
        private static byte[] Take(byte[] data, int length)
        {
            byte[] taken = new byte[length];
            Array.Copy(data, taken, Math.Min(length, data.Length));
            return taken;
        }

        private static byte[] Diag(byte command, params byte[] parameters)
        {
            // The command byte plus its parameters, padded to 64. For example, 70 parameter bytes
            // give a 71-byte packet.
            byte[] packet = new byte[Math.Max(REPORT_SIZE, 1 + parameters.Length)];
            packet[0] = command;
            Array.Copy(parameters, 0, packet, 1, parameters.Length);
            return packet;
        }

        private static byte[] Diagex(byte command, byte dst, byte src, params byte[] payload)
        {
            // Four header bytes come before the payload. A three-byte EEPROM read payload gives a
            // 64-byte packet with [3] = 3.
            byte[] packet = new byte[Math.Max(REPORT_SIZE, 4 + payload.Length)];
            packet[0] = command;
            packet[1] = dst;
            packet[2] = src;
            packet[3] = (byte)payload.Length;
            Array.Copy(payload, 0, packet, 4, payload.Length);
            return packet;
        }

        /// <summary>
        /// Casts the enums to the header bytes. Several settings builders call the byte overload
        /// directly with raw values.
        /// </summary>
        private static byte[] Diagex(byte command, DiagExDst dst, DiagExSrc src, params byte[] payload)
        {
            return Diagex(command, (byte)dst, (byte)src, payload);
        }

        /// <summary>
        /// The address goes big-endian into [2..4], so only its low 24 bits are kept. The 16-bit
        /// length goes into [5..6] and the chip id into [10]. [1] and [7..9] stay zero. For
        /// example, address 0x012000 with length 4096 gives 01 20 00 and 10 00.
        /// </summary>
        private static byte[] Avr(byte command, uint address, int length, byte chipId, byte[] data = null)
        {
            // A null data array counts as empty, so the copy below moves nothing.
            data = data ?? new byte[0];
            byte[] packet = new byte[Math.Max(REPORT_SIZE, AVR_DATA_OFFSET + data.Length)];
            packet[0] = command;
            packet[2] = (byte)(address >> 16);
            packet[3] = Hi(address);
            packet[4] = Lo(address);
            packet[5] = Hi((uint)length);
            packet[6] = Lo((uint)length);
            packet[10] = chipId;
            Array.Copy(data, 0, packet, AVR_DATA_OFFSET, data.Length);
            return packet;
        }

        private static byte[] Arm(uint command, byte[] data)
        {
            byte[] packet = new byte[Math.Max(REPORT_SIZE, 8 + data.Length)];
            // Unlike the other framers, fields here are written in machine byte order through
            // BitConverter, not big-endian. [2..3] holds the size: 8 header bytes plus the data
            // length.
            Array.Copy(BitConverter.GetBytes(ARM_PROTOCOL), 0, packet, 0, 2);
            Array.Copy(BitConverter.GetBytes((ushort)(8 + data.Length)), 0, packet, 2, 2);
            Array.Copy(BitConverter.GetBytes(command), 0, packet, 4, 4);
            Array.Copy(data, 0, packet, 8, data.Length);
            return packet;
        }

        /// <summary>
        /// The record as it stands in the HEX line: length, address, type, data and checksum.
        /// </summary>
        private static byte[] RawRecord(HexRecord record)
        {
            // Rebuilds the line byte by byte. Data is cut or zero-padded to recordLength so the
            // length byte and the data agree. Only the low 16 bits of the address go in, high byte
            // first.
            return Join(new byte[] { record.recordLength, Hi(record.address), Lo(record.address), (byte)record.recordType }, Take(record.data, record.recordLength), new byte[] { record.checksum });
        }

        #endregion

        #region EEPROM

        /// <summary>
        /// Address high byte at [1], low byte at [2], count at [3].
        /// </summary>
        public static byte[] CreateReadEepromCommandPacket(ushort address, byte length) { return Diag(READ_EEPROM, Hi(address), Lo(address), length); }

        /// <summary>
        /// The header of a legacy write; the data follows in the next packet.
        /// </summary>
        public static byte[] CreateWriteEepromCommandPacket(ushort address, byte length) { return Diag(WRITE_EEPROM, Hi(address), Lo(address), length); }

        public static byte[] CreateDiagexReadEepromPacket(ushort address, byte length, DiagExDst dst, DiagExSrc src) { return Diagex(DX_READ_EEPROM, dst, src, Hi(address), Lo(address), length); }

        public static byte[] CreateDiagexWriteEepromPacket(ushort address, byte[] data, DiagExDst dst, DiagExSrc src)
        {
            // The payload is the address, a length byte taken from data.Length, then the data. A
            // four-byte write gives [3] = 7 and [6] = 4.
            return Diagex(DX_WRITE_EEPROM, dst, src, Join(new byte[] { Hi(address), Lo(address), (byte)data.Length }, data));
        }

        #endregion

        #region Queries

        /// <summary>
        /// Queries carry only the command byte. The other 63 bytes are zero.
        /// </summary>
        public static byte[] queryVersion() { return Diag(QUERY_VERSION); }

        public static byte[] queryBTVersion() { return Diag(QUERY_BT_VERSION); }

        public static byte[] queryCNXVersion() { return Diag(QUERY_CNX_VERSION); }

        public static byte[] queryButtons() { return Diag(QUERY_BUTTONS); }

        public static byte[] getLUDSystemTurnOnCmd() { return Diag(LUD_SYSTEM_TURN_ON); }

        #endregion

        #region Reset and power

        public static byte[] resetApplication() { return Diag(RESET_APPLICATION); }

        public static byte[] changeToBootloader() { return Diag(CHANGE_TO_BOOTLOADER); }

        /// <summary>
        /// Diagex resets and power commands have an empty payload, so [3] is 0.
        /// </summary>
        public static byte[] DiagexResetCommand(DiagExDst dst, DiagExSrc src) { return Diagex(DX_RESET, dst, src); }

        public static byte[] DiagexPowerUpCommand(DiagExDst dst, DiagExSrc src) { return Diagex(DX_POWER_UP, dst, src); }

        public static byte[] DiagexPowerDownCommand(DiagExDst dst, DiagExSrc src) { return Diagex(DX_POWER_DOWN, dst, src); }

        public static byte[] CreateDiagexBluetoothPowerOffPacket(DiagExDst dst, DiagExSrc src) { return Diagex(DX_BT_POWER_OFF, dst, src); }

        public static byte[] clearBluetoothPairingList() { return Diag(CLEAR_BT_PAIRING); }

        public static byte[] CreateFactoryDefaultsMCUPacket(DiagExDst dst, DiagExSrc src) { return Diagex(DX_FACTORY_DEFAULTS, dst, src); }

        /// <summary>
        /// The address goes in as four big-endian bytes, so [3] is 4.
        /// </summary>
        public static byte[] DiagexNVMEMerase(DiagExDst dst, DiagExSrc src, uint address) { return Diagex(DX_NVMEM_ERASE, dst, src, Be32(address)); }

        public static byte[] CreateInitializePresetMapPacket(DiagExDst dst, DiagExSrc src) { return Diagex(DX_INIT_PRESET_MAP, dst, src); }

        public static byte[] DiagexViperPConfigToUsbModeCnx(DiagExDst dst, DiagExSrc src) { return Diagex(DX_VIPERP_USB_MODE_CNX, dst, src); }

        /// <summary>
        /// The enable flag is sent as 1 or 0 at [4].
        /// </summary>
        public static byte[] DiagexAudioLoopback(bool enable, DiagExDst dst, DiagExSrc src) { return Diagex(DX_AUDIO_LOOPBACK, dst, src, (byte)(enable ? 1 : 0)); }

        #endregion

        #region Settings

        /// <summary>
        /// The preset index goes at [1] and the game-mode flag (1 or 0) at [2].
        /// </summary>
        public static byte[] ChangePresetPacket(byte presetIndex, bool isGameMode) { return Diag(CHANGE_PRESET, presetIndex, (byte)(isGameMode ? 1 : 0)); }

        public static byte[] DiagexChangeSCModePacket(byte mode, DiagExDst dst, DiagExSrc src) { return Diagex(DX_SC_MODE, dst, src, mode); }

        /// <summary>
        /// The path byte then the preset at [4..5]. The raw byte overload lets callers route to any
        /// destination.
        /// </summary>
        public static byte[] DiagexChangePreset(DiagexPresetPath path, byte preset, byte dst, byte src) { return Diagex(DX_CHANGE_PRESET, dst, src, (byte)path, preset); }

        public static byte[] DiagexVolumeCommand(DiagexVolumeSubCommandChannelId channel, byte volume, byte dst, byte src) { return Diagex(DX_VOLUME, dst, src, (byte)channel, volume); }

        public static byte[] DiagexVolumeCommand(DiagexVolumeSubCommandChannelId channel, byte volume, DiagExDst dst, DiagExSrc src) { return DiagexVolumeCommand(channel, volume, (byte)dst, (byte)src); }

        public static byte[] DiagexSetEffects(DiagexSetEffectsSubCommand effect, byte level, byte dst, byte src) { return Diagex(DX_SET_EFFECTS, dst, src, (byte)effect, level); }

        public static byte[] DiagexViperModeCommand(byte mode, byte dst, byte src) { return Diagex(DX_VIPER_MODE, dst, src, mode); }

        /// <summary>
        /// The reply echoes command[0] at [4] and carries the device's settings after it.
        /// </summary>
        public static byte[] DiagexAppSpecificCommand(byte[] command, DiagExDst dst, DiagExSrc src) { return Diagex(DX_APP_SPECIFIC, dst, src, command); }

        public static byte[] DiagexAppEnableSHHMFBCommand(byte enable, DiagExDst dst, DiagExSrc src) { return Diagex(DX_ENABLE_SHH_MFB, dst, src, enable); }

        public static byte[] DiagexAppEnableMicMonitorCommand(byte enable, DiagExDst dst, DiagExSrc src) { return Diagex(DX_ENABLE_MIC_MONITOR, dst, src, enable); }

        public static byte[] ToggleMicMute(byte mute, DiagExDst dst, DiagExSrc src) { return Diagex(DX_MIC_MUTE, dst, src, mute); }

        /// <summary>
        /// Every per-device settings builder below shares this three-byte app-specific payload: the
        /// numeric value of the caller's setting enum member, the value, and 1 when all settings
        /// should be read back. For example, setting 2, value 5, read-all gives [3] = 3 and [4..6]
        /// = 02 05 01.
        /// </summary>
        private static byte[] SettingCommand(byte setting, byte value, DiagExDst dst, DiagExSrc src, bool isReadAll)
        {
            return DiagexAppSpecificCommand(new byte[] { setting, value, (byte)(isReadAll ? 1 : 0) }, dst, src);
        }

        public static byte[] DiagexRaptorCommand(RaptorSettingsProcess.Setting setting, byte value, DiagExDst dst, DiagExSrc src, bool isReadAll) { return SettingCommand((byte)setting, value, dst, src, isReadAll); }

        public static byte[] DiagexREightCommand(REightSettingsProcess.Setting setting, byte value, DiagExDst dst, DiagExSrc src, bool isReadAll) { return SettingCommand((byte)setting, value, dst, src, isReadAll); }

        public static byte[] DiagexS600Pv2Command(S600Pv2SettingsProcess.Setting setting, byte value, DiagExDst dst, DiagExSrc src, bool isReadAll) { return SettingCommand((byte)setting, value, dst, src, isReadAll); }

        public static byte[] DiagexS600Xv2Command(S600Xv2SettingsProcess.Setting setting, byte value, DiagExDst dst, DiagExSrc src, bool isReadAll) { return SettingCommand((byte)setting, value, dst, src, isReadAll); }

        public static byte[] DiagexJettaCommand(JettaSettingsProcess.Setting setting, byte value, DiagExDst dst, DiagExSrc src, bool isReadAll) { return SettingCommand((byte)setting, value, dst, src, isReadAll); }

        public static byte[] DiagexElite800Command(Elite800SettingsProcess.Setting setting, byte value, DiagExDst dst, DiagExSrc src, bool isReadAll) { return SettingCommand((byte)setting, value, dst, src, isReadAll); }

        /// <summary>
        /// The LED command bytes are the whole app-specific payload, with no setting/value/read-all
        /// layout.
        /// </summary>
        public static byte[] DiagexS600v2CommandForLed(byte[] ledCommand, DiagExDst dst, DiagExSrc src) { return DiagexAppSpecificCommand(ledCommand, dst, src); }

        /// <summary>
        /// Framed as an AVR packet, not diagex: length 1 at [5..6], chip id 0, and the prompts
        /// level at [11].
        /// </summary>
        public static byte[] DiagexJaguarCommand(byte promptsLevel) { return Avr(AVR_JAGUAR_PROMPTS, 0, 1, 0, new byte[] { promptsLevel }); }

        /// <summary>
        /// The given command becomes the diagex payload unchanged.
        /// </summary>
        public static byte[] DiagexAvrToPicCommand(DiagExDst dst, DiagExSrc src, byte[] command) { return Diagex(DX_AVR_TO_PIC, dst, src, command); }

        #endregion

        #region ISD voice prompts

        public static byte[] CreateISDStartWritePacket() { return Diag(ISD_START); }

        /// <summary>
        /// [1] is the length, then exactly that many data bytes, cut or zero-padded. Up to 62 bytes
        /// keeps the packet at 64.
        /// </summary>
        public static byte[] CreateISDWritePacket(byte[] data, byte length) { return Diag(ISD_WRITE, Join(new byte[] { length }, Take(data, length))); }

        public static byte[] CreateISDDonePacket() { return Diag(ISD_DONE); }

        #endregion

        #region External flash

        public static byte[] ExternalFlashErase() { return Diag(EXT_ERASE); }

        public static byte[] ExternalFlashEraseTinnitus() { return Diag(EXT_ERASE_TIN); }

        /// <summary>
        /// The sector-size code goes at [1] and the address big-endian at [2..5].
        /// </summary>
        public static byte[] ExternalFlashSectorErase(uint address, EraseFlashSubCommand sectorSize) { return Diag(EXT_SECTOR_ERASE, Join(new byte[] { (byte)sectorSize }, Be32(address))); }

        /// <summary>
        /// The address goes at [1..4], then the data uncut. More than 59 data bytes makes the
        /// packet longer than 64.
        /// </summary>
        public static byte[] ExternalFlashWritePacket(uint address, byte[] data) { return Diag(EXT_WRITE, Join(Be32(address), data)); }

        public static byte[] ExternalFlashSignPacket() { return Diag(EXT_SIGN); }

        public static byte[] ExternalFlashSignTinnitus() { return Diag(EXT_SIGN_TIN); }

        /// <summary>
        /// Erases over diagex with no payload, so [3] is 0.
        /// </summary>
        public static byte[] DiagexEraseExternalFlash(DiagExDst dst, DiagExSrc src) { return Diagex(DX_ERASE_EXT_FLASH, dst, src); }

        /// <summary>
        /// One SST25 record: address, length, sequence 0, data.
        /// </summary>
        public static byte[] DiagexWriteFlash(DiagExDst dst, DiagExSrc src, uint address, byte[] data, byte length) { return DiagexWriteZB25Flash(dst, src, address, data, length, 0); }

        /// <summary>
        /// One block for the Bluetooth module: target (0 = firmware, 1 = its EEPROM), address, length, data.
        /// </summary>
        public static byte[] DiagexBluetoothWrite(bool eeprom, uint address, byte[] data, DiagExDst dst, DiagExSrc src) { return Diagex(DX_BT_WRITE, dst, src, Join(new byte[] { (byte)(eeprom ? 1 : 0) }, Be32(address), new byte[] { (byte)data.Length }, data)); }

        /// <summary>
        /// Address, 16-bit length, sequence (1 first, 2 middle, 3 last), data.
        /// </summary>
        public static byte[] DiagexWriteZB25Flash(DiagExDst dst, DiagExSrc src, uint address, byte[] data, ushort length, byte sequence)
        {
            // The payload is four address bytes, a two-byte length, the sequence byte, then
            // exactly length data bytes. DiagexWriteFlash passes sequence 0. Address 0x1000 with
            // 256 bytes gives a 263-byte payload in a 267-byte packet.
            return Diagex(DX_WRITE_EXT_FLASH, dst, src, Join(Be32(address), new byte[] { Hi(length), Lo(length), sequence }, Take(data, length)));
        }

        #endregion

        #region PIC32 bootloader

        public static byte[] bootloaderPIC32QueryDevice() { return Diag(PIC32_QUERY); }

        /// <summary>
        /// The query reply carries the bootloader's major and minor version at [2] and [3].
        /// </summary>
        public static string bootloaderPIC32GetVersion(byte[] reply) { return string.Format("{0}.{1}", reply[2], reply[3]); }

        public static byte[] bootloaderPIC32EraseFlash() { return Diag(PIC32_ERASE); }

        /// <summary>
        /// [1] record size, then the record; the reply has [3] = 0 when the record was written.
        /// </summary>
        public static byte[] bootloaderPIC32WriteWriteFlashRecord(HexRecord record)
        {
            // The record is prefixed by its own size. A record with 16 data bytes is 21 raw bytes
            // (4 header, 16 data, 1 checksum), so [1] = 21 and [2] = 16.
            byte[] raw = RawRecord(record);
            return Diag(PIC32_WRITE_RECORD, Join(new byte[] { (byte)raw.Length }, raw));
        }

        /// <summary>
        /// Sign and jump carry only the command byte.
        /// </summary>
        public static byte[] bootloaderPIC32SignFlash() { return Diag(PIC32_SIGN); }

        public static byte[] bootloaderPIC32JumpToApp() { return Diag(PIC32_JUMP_TO_APP); }

        #endregion

        #region PIC18 bootloader

        public static byte[] bootloaderPIC18QueryDevice() { return Diag(PIC18_QUERY); }

        /// <summary>
        /// PIC18 erase, complete, sign and reset are bare diag commands.
        /// </summary>
        public static byte[] bootloaderPIC18EraseFlash() { return Diag(PIC18_ERASE); }

        public static byte[] bootloaderPIC18ProgramComplete() { return Diag(PIC18_PROGRAM_COMPLETE); }

        /// <summary>
        /// A flash row: [1..4] address, [5] length (58), [6..63] data.
        /// </summary>
        public static byte[] bootloaderPIC18WriteFlashData(byte[] data, uint address) { return Diag(PIC18_WRITE, Join(Be32(address), new byte[] { (byte)data.Length }, data)); }

        /// <summary>
        /// The reply repeats the request header and carries the 58 bytes of the row from [6].
        /// </summary>
        public static byte[] bootloaderPIC18ReadFlashAtAddress(uint address) { return Diag(PIC18_READ, Join(Be32(address), new byte[] { 0x3A })); }

        public static byte[] bootloaderPIC18SignFlash() { return Diag(PIC18_SIGN); }

        public static byte[] bootloaderPIC18ResetDevice() { return Diag(PIC18_RESET); }

        #endregion

        #region AVR application

        /// <summary>
        /// These AVR application commands send address 0, length 0 and chip id 0. Only [0] differs
        /// between them.
        /// </summary>
        public static byte[] avrApplicationPowerOn() { return Avr(AVR_POWER_ON, 0, 0, 0); }

        public static byte[] avrApplicationPowerOff() { return Avr(AVR_POWER_OFF, 0, 0, 0); }

        /// <summary>
        /// The reply carries the version as ASCII digits from [9], ended by a ','.
        /// </summary>
        public static byte[] avrApplicationQueryFirmwareVersion() { return Avr(AVR_QUERY_VERSION, 0, 0, 0); }

        public static byte[] avrApplicationchangeToBootloader() { return Avr(AVR_TO_BOOTLOADER, 0, 0, 0); }

        public static byte[] avrReset() { return Avr(AVR_RESET, 0, 0, 0); }

        public static byte[] avrPairStart() { return Avr(AVR_PAIR_START, 0, 0, 0); }

        /// <summary>
        /// [11] tells a transmitter (1) from a headset (0); the reply carries the MAC context state at [11].
        /// </summary>
        public static byte[] avrMacGetMACState(CommonDevice device)
        {
            // The length of 1 in [5..6] describes the single flag byte at [11].
            return Avr(AVR_MAC_STATE, 0, 1, 0, new byte[] { (byte)(device.PropertyContainer.DeviceClass == CommonDeviceClass.Transmitter ? 1 : 0) });
        }

        /// <summary>
        /// The 16-bit address is widened to the 24-bit field, so [2] is always 0. The length goes
        /// in the low byte of [5..6].
        /// </summary>
        public static byte[] avrMemoryPeakCommand(ushort address, byte length) { return Avr(AVR_MEMORY_PEEK, address, length, 0); }

        #endregion

        #region AVR bootloader

        /// <summary>
        /// The reply has [1] = 1 on error and the chip id at [11].
        /// </summary>
        public static byte[] bootloaderAvrGetChipID() { return Avr(AVRBL_CHIP_ID, 0, 0, 0); }

        public static List<byte[]> bootloaderAvrFlashSetupCommands(byte chipId)
        {
            // Selects the chip and then enters programming, both carrying the chip id at [10],
            // returned in that order for sending.
            return new List<byte[]> { Avr(AVRBL_SELECT_CHIP, 0, 0, chipId), Avr(AVRBL_ENTER_PROGRAMMING, 0, 0, chipId) };
        }

        /// <summary>
        /// Three commands per 4 KB block from start up to end: set address, erase, sync.
        /// </summary>
        public static List<byte[]> bootloaderAvrFlashEraseCommands(uint startAddress, uint endAddress, byte chipId)
        {
            List<byte[]> commands = new List<byte[]>();
            // Steps by 4096 from startAddress while below endAddress, so endAddress is exclusive.
            // The range 0x0000 to 0x2800 gives blocks 0x0000, 0x1000 and 0x2000, nine commands in
            // all, with the partial last block erased whole. If start is not below end, the list
            // is empty.
            for (uint address = startAddress; address < endAddress; address += AVR_BLOCK_SIZE)
            {
                commands.Add(Avr(AVRBL_SET_ADDRESS, address, 0, chipId));
                commands.Add(Avr(AVRBL_ERASE_BLOCK, address, AVR_BLOCK_SIZE, chipId));
                commands.Add(Avr(AVRBL_SYNC, address, 0, chipId));
            }
            return commands;
        }

        /// <summary>
        /// Loads the 4 KB block at the address into the bootloader's buffer for reading.
        /// </summary>
        public static List<byte[]> bootloaderAvrFlashReadBlockSetup(uint address, byte chipId)
        {
            // Sets the address, then reads the block into the buffer. After this, read commands
            // index the buffer by offset, not by flash address.
            return new List<byte[]> { Avr(AVRBL_SET_ADDRESS, address, 0, chipId), Avr(AVRBL_READ_BLOCK, address, AVR_BLOCK_SIZE, chipId) };
        }

        /// <summary>
        /// Reads 16 bytes at the offset into the buffer; the reply carries them from [11].
        /// </summary>
        public static byte[] bootloaderAvrReadFlashCommand(uint offset, byte chipId) { return Avr(AVRBL_READ_BUFFER, offset, AVR_READ_SIZE, chipId); }

        /// <summary>
        /// Puts the data at the offset into the bootloader's 4 KB buffer.
        /// </summary>
        public static byte[] bootloaderAvrWriteFlashCommand(byte[] data, uint offset, int length) { return Avr(AVRBL_LOAD_BUFFER, offset, length, 0, Take(data, length)); }

        /// <summary>
        /// Writes the 4 KB buffer to flash at the address.
        /// </summary>
        public static List<byte[]> bootloaderAvrFlashWritePerformBlockWrite(uint address, byte chipId)
        {
            // Follows the same set-address-then-act pattern as the read setup. The block write
            // uses whatever the load-buffer commands have put in the buffer.
            return new List<byte[]> { Avr(AVRBL_SET_ADDRESS, address, 0, chipId), Avr(AVRBL_WRITE_BLOCK, address, AVR_BLOCK_SIZE, chipId) };
        }

        #endregion

        #region Ozmo

        /// <summary>
        /// [1] tells a transmitter (1) from a headset (0); the reply carries the link state at [3].
        /// </summary>
        public static byte[] ozmoReadCommand(CommonDevice device) { return Diag(OZMO_READ, (byte)(device.PropertyContainer.DeviceClass == CommonDeviceClass.Transmitter ? 1 : 0)); }

        public static byte[] ozmoHeadsetApplicationPowerOn() { return Diag(OZMO_HEADSET_POWER_ON); }

        public static byte[] ozmoHeadsetPairStart() { return Diag(OZMO_HEADSET_PAIR_START); }

        /// <summary>
        /// Ozmo power and pair commands are bare diag commands.
        /// </summary>
        public static byte[] ozmoTxApplicationPowerOn() { return Diag(OZMO_TX_POWER_ON); }

        public static byte[] ozmoTxPairStart() { return Diag(OZMO_TX_PAIR_START); }

        #endregion

        #region ATtiny

        /// <summary>
        /// No payload, so [3] is 0.
        /// </summary>
        public static byte[] attinyInitFlash(byte dst, byte src) { return Diagex(DX_ATTINY_INIT, dst, src); }

        /// <summary>
        /// Sends the same raw record bytes as the PIC32 writer, but as diagex payload with no size
        /// prefix. Here [3] holds the raw length.
        /// </summary>
        public static byte[] attinyWriteHexRecord(byte dst, byte src, HexRecord record) { return Diagex(DX_ATTINY_WRITE, dst, src, RawRecord(record)); }

        #endregion

        #region ARM

        /// <summary>
        /// The image size goes in as four bytes, and the size field becomes 12.
        /// </summary>
        public static byte[] storageOpenCommand(int imageSize) { return Arm(ARM_STORAGE_OPEN, BitConverter.GetBytes(imageSize)); }

        /// <summary>
        /// size is the whole ARM packet length, so 8 header bytes are taken off the data. Size 64
        /// sends 56 data bytes, cut or zero-padded, and [2..3] reads 64 again.
        /// </summary>
        public static byte[] dataWriteCommand(int size, byte[] data) { return Arm(ARM_DATA_WRITE, Take(data, size - 8)); }

        public static byte[] storageCloseCommand() { return Arm(ARM_STORAGE_CLOSE, new byte[0]); }

        /// <summary>
        /// Close, checksum and info carry no data, so the size field is 8.
        /// </summary>
        public static byte[] checksumARMCommand() { return Arm(ARM_CHECKSUM, new byte[0]); }

        /// <summary>
        /// The version goes in as four bytes at [8..11].
        /// </summary>
        public static byte[] dataInstallCommand(int version) { return Arm(ARM_DATA_INSTALL, BitConverter.GetBytes(version)); }

        public static byte[] getAccessoryInforARMCommand() { return Arm(ARM_ACCESSORY_INFO, new byte[0]); }

        /// <summary>
        /// The serial is sent as ASCII. Characters outside ASCII become '?' under Encoding.ASCII.
        /// </summary>
        public static byte[] setSerialNumberCommand(string serial) { return Arm(ARM_SET_SERIAL, System.Text.Encoding.ASCII.GetBytes(serial)); }

        #endregion
    }
}
