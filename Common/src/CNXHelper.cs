/*
 * Builds 62-byte command messages for a bridge to a CNX device, and holds one process-wide
 * CnxFirmwareUpdater instance. InitializeDefaultCommunicator and DisposeDefaultCommunicator create
 * and release that instance under a shared lock. DefaultCommunicator reads it, and returns null
 * before initialization or after disposal. cnxAvrBridgeCommand maps each command type to a command
 * word and a protocol value, then writes them with the payload into a little-endian header.
 * cnxOzmoBridgeCommand uses the same layout with a fixed header. Both builders cap the payload at
 * 16 bytes and leave the unused bytes zero.
 */
using SolraVel;
using System;

namespace Common
{
    public static class CNXHelper
    {
        /// <summary>
        /// Guards creation and removal of oDefaultCommunicator; the DefaultCommunicator getter
        /// reads the field without taking it.
        /// </summary>
        private static readonly Object oSyncLock = new Object();

        private static CnxFirmwareUpdater oDefaultCommunicator;

        public static CnxFirmwareUpdater DefaultCommunicator
        {
            get { return oDefaultCommunicator; }
        }

        /// <summary>
        /// Creates an instance only when none exists, so repeated calls keep the first one. After
        /// DisposeDefaultCommunicator, the next call creates a fresh one.
        /// </summary>
        public static void InitializeDefaultCommunicator()
        {
            lock (oSyncLock)
            {
                if (oDefaultCommunicator == null)
                {
                    oDefaultCommunicator = new CnxFirmwareUpdater();
                }
            }
        }

        /// <summary>
        /// Detaches the instance under the lock and disposes it after the lock is released, so
        /// Dispose never runs while other threads wait on oSyncLock. A second call finds null and
        /// does nothing.
        /// </summary>
        public static void DisposeDefaultCommunicator()
        {
            CnxFirmwareUpdater defaultCommunicator = null;
            lock (oSyncLock)
            {
                if (oDefaultCommunicator != null)
                {
                    defaultCommunicator = oDefaultCommunicator;
                    oDefaultCommunicator = null;
                }
            }

            if (defaultCommunicator != null)
            {
                defaultCommunicator.Dispose();
            }
        }

        /// <summary>
        /// Values run from 0 to 9 in declaration order. An integer cast to this type outside that
        /// range makes cnxAvrBridgeCommand return null.
        /// </summary>
        public enum CnxAvrBridgeCommandType
        {
            Version = 0,
            AvrTest,
            GameVolume,
            ChatVolume,
            SuperHumanHearing,
            ChatBoost,
            RoomModel,
            MicGain,
            NoiseGate,
            Reset,
        };

        /// <summary>
        /// A 10-byte header plus at most 16 payload bytes fills 26 of the 62 bytes, so the rest
        /// stay zero.
        /// </summary>
        private const int CNX_AVR_BRIDGE_MESSAGE_LENGTH = 62;
        private const int CNX_COMMAND_PAYLOAD_LENGTH_MAX = 16;

        public static Byte[] cnxAvrBridgeCommand(CnxAvrBridgeCommandType commandType, Byte[] payload)
        {
            Byte[] buf = new Byte[CNX_AVR_BRIDGE_MESSAGE_LENGTH];

            UInt32 index = 0;
            UInt32 payloadLength = 0;
            UInt32 command;
            UInt16 protocol;

            // Several types share a command word and differ only in protocol. SuperHumanHearing
            // and ChatBoost produce identical headers.
            if (CnxAvrBridgeCommandType.AvrTest == commandType)
            {
                command = (UInt32)0x9ec50200;
                protocol = (UInt16)128;
            }
            else if (commandType == CnxAvrBridgeCommandType.Version)
            {
                command = (UInt32)0xb3310300;
                protocol = (UInt16)259;
            }
            else if (CnxAvrBridgeCommandType.GameVolume == commandType)
            {
                command = (UInt32)0x471c5b58;
                protocol = (UInt16)64;
            }
            else if (CnxAvrBridgeCommandType.ChatVolume == commandType)
            {
                command = (UInt32)0x471c5b59;
                protocol = (UInt16)64;
            }
            else if ((CnxAvrBridgeCommandType.SuperHumanHearing == commandType) ||
                (CnxAvrBridgeCommandType.ChatBoost == commandType))
            {
                command = (UInt32)0x9ec50200;
                protocol = (UInt16)96;
            }
            else if (CnxAvrBridgeCommandType.RoomModel == commandType)
            {
                command = (UInt32)0x9ec50200;
                protocol = (UInt16)4;
            }
            else if (CnxAvrBridgeCommandType.MicGain == commandType)
            {
                command = (UInt32)0xd30f9610;
                protocol = (UInt16)64;
            }
            else if (CnxAvrBridgeCommandType.NoiseGate == commandType)
            {
                command = (UInt32)0xd30f9619;
                protocol = (UInt16)7;
            }
            else if (CnxAvrBridgeCommandType.Reset == commandType)
            {
                command = (UInt32)0xb3310300;
                protocol = (UInt16)63;
            }
            else
            {
                // Unexpected command type
                return null;
            }

            // A payload longer than 16 bytes is cut rather than rejected; for a 20-byte payload
            // only the first 16 bytes are copied.
            if (payload == null)
            {
                payloadLength = (UInt32)0;
            }
            else if (CNX_COMMAND_PAYLOAD_LENGTH_MAX < payload.Length)
            {
                // Payload too big!
                payloadLength = CNX_COMMAND_PAYLOAD_LENGTH_MAX;
            }
            else
            {
                payloadLength = (UInt32)(payload.Length);
            }

            buf[index++] = (byte)(1);
            buf[index++] = (byte)(0x00);
            // Payload length in 4-byte units by integer division: 8 bytes gives 2, 16 gives 4, and
            // 6 gives 1.
            buf[index++] = (byte)(payloadLength / 4);
            buf[index++] = (byte)(0x00);
            // Protocol and command are written least significant byte first, so protocol 259
            // becomes 0x03 then 0x01.
            buf[index++] = (byte)(protocol >> 0);
            buf[index++] = (byte)(protocol >> 8);
            buf[index++] = (byte)(command >> 0);
            buf[index++] = (byte)(command >> 8);
            buf[index++] = (byte)(command >> 16);
            buf[index++] = (byte)(command >> 24);

            if (payload != null)
            {
                // Copy over the payload
                for (byte i = (byte)(0); i < payloadLength; i++)
                {
                    // The payload starts at offset 10, because index has already been advanced
                    // past the header.
                    buf[index + i] = payload[i];
                }
            }

            return buf;
        }

        /// <summary>
        /// commandType is not read here. The 10-byte header is fixed, including byte 2, so the
        /// output depends only on the payload, which is copied from offset 10 with the same 16-byte
        /// cap.
        /// </summary>
        public static Byte[] cnxOzmoBridgeCommand(CnxAvrBridgeCommandType commandType, Byte[] payload)
        {
            Byte[] buf = new Byte[CNX_AVR_BRIDGE_MESSAGE_LENGTH];

            UInt32 index = 0;
            UInt32 payloadLength = 0;

            if (payload == null)
            {
                payloadLength = (UInt32)0;
            }
            else if (CNX_COMMAND_PAYLOAD_LENGTH_MAX < payload.Length)
            {
                // Payload too big!
                payloadLength = CNX_COMMAND_PAYLOAD_LENGTH_MAX;
            }
            else
            {
                payloadLength = (UInt32)(payload.Length);
            }

            buf[index++] = (byte)(1);
            buf[index++] = 0x00;
            buf[index++] = 0x0d;
            buf[index++] = 0x00;
            buf[index++] = 0xa0;
            buf[index++] = 0x00;
            buf[index++] = 0x00;
            buf[index++] = 0x32;
            buf[index++] = 0xb9;
            buf[index++] = 0x9e;

            if (payload != null)
            {
                // Copy over the payload
                for (byte i = (byte)(0); i < payloadLength; i++)
                {
                    buf[index + i] = payload[i];
                }
            }

            return buf;
        }
    }
}
