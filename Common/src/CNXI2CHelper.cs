/*
 * Keeps one shared I2C firmware communicator for the process and builds 62-byte bridge packets
 * from a command type and an optional payload. InitializeDefaultCommunicator and
 * DisposeDefaultCommunicator guard the shared field with one lock object, so at most one instance
 * is live at a time, and the property reads null before initialization or after disposal.
 * cnxAvrBridgeCommand keeps no state: it picks a command word and protocol number from the enum,
 * clamps the payload to 16 bytes, writes a 10-byte header and copies the payload after it.
 */
using LorsaVel;
using System;

namespace Common
{
    public static class CNXI2CHelper
    {
        /// <summary>
        /// Guards only the field below; the getter reads the field without this lock, so a caller
        /// can get null just after another thread disposes.
        /// </summary>
        private static readonly Object oSyncLock = new Object();

        private static CnxI2CFirmwareUpdater oDefaultCommunicator;

        public static CnxI2CFirmwareUpdater DefaultCommunicator
        {
            get { return oDefaultCommunicator; }
        }

        /// <summary>
        /// Creates the I2C communicator once; later calls do nothing until it is disposed.
        /// </summary>
        public static void InitializeDefaultCommunicator()
        {
            lock (oSyncLock)
            {
                if (oDefaultCommunicator == null)
                {
                    oDefaultCommunicator = new CnxI2CFirmwareUpdater();
                }
            }
        }

        /// <summary>
        /// Dispose runs outside the lock, after the field has been cleared.
        /// </summary>
        public static void DisposeDefaultCommunicator()
        {
            // Moving the instance into a local under the lock means only one of two concurrent
            // callers gets it, so it is not disposed twice.
            CnxI2CFirmwareUpdater defaultCommunicator = null;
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
        /// Values run from 0 in declaration order, so Reset is 9; an int cast outside 0 to 9
        /// reaches the null return in cnxAvrBridgeCommand.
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

        private const int CNX_AVR_BRIDGE_MESSAGE_LENGTH = 62;
        private const int CNX_COMMAND_PAYLOAD_LENGTH_MAX = 16;

        /// <summary>
        /// Same packet layout and command table as the CNXHelper version; keep the two in step when
        /// either one changes.
        /// </summary>
        public static Byte[] cnxAvrBridgeCommand(CnxAvrBridgeCommandType commandType, Byte[] payload)
        {
            // A new array is zero-filled, so the highest byte written is index 25 (10 header bytes
            // plus 16 payload) and bytes 26 to 61 stay zero.
            Byte[] buf = new Byte[CNX_AVR_BRIDGE_MESSAGE_LENGTH];

            UInt32 index = 0;
            UInt32 payloadLength = 0;
            UInt32 command;
            UInt16 protocol;

            // AvrTest, SuperHumanHearing, ChatBoost and RoomModel share one command word and
            // differ only by protocol; SuperHumanHearing and ChatBoost get identical headers, so
            // only the payload tells them apart.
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

            // Null gives length 0 and no copy; a 20-byte payload is cut to 16, and its last 4
            // bytes are dropped without any error.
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
            // Length is in 4-byte words rounded down, so a 16-byte payload gives 4.
            buf[index++] = (byte)(payloadLength / 4);
            buf[index++] = (byte)(0x00);
            // Protocol is written low byte first, then the command, giving the same 10-byte header
            // as CNXHelper.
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
                    // index is 10 after the header, so payload byte i lands at 10 + i; a byte
                    // counter suffices because payloadLength is at most 16.
                    buf[index + i] = payload[i];
                }
            }

            // Every known type returns a full 62-byte array, even when the payload is null or
            // empty.
            return buf;
        }
    }
}
