/*
 * Parses one Intel HEX text line of the form ":LLAAAATT…CC" into its length, address, type, data
 * and checksum. It throws on a missing colon, an unsupported record type or a checksum mismatch.
 */
using System;

namespace Common
{
    public class HexRecord
    {
        public UInt32 address = 0;
        public byte recordLength = 0;
        public HexRecordType recordType = HexRecordType.invalidRecord;
        public byte checksum = 0;
        public byte[] data = null;

        private byte[] rawDataRecord = null;

        public UInt32 extendedLinearAddress = 0;
        public UInt32 extendedSegmentAddress = 0;

        public enum HexRecordType
        {
            dataRecord = 0,
            endOfFileRecord = 1,
            extendedSegmentAddressRecord = 2,
            extendedLinearAddressRecord = 4,
            invalidRecord = 5
        }

        public HexRecord(string line)
        {
            // An empty line throws IndexOutOfRangeException here, before the colon check.
            if (line[0] != ':') throw new Exception("Missing colon preamble");

            address = Convert.ToUInt32(line.Substring(3, 4), 16);
            recordLength = Convert.ToByte(line.Substring(1, 2), 16);
                
            byte t = Convert.ToByte(line.Substring(7, 2), 16);
            switch (t)
            {
                case 0x00: recordType = HexRecordType.dataRecord; break;
                case 0x01: recordType = HexRecordType.endOfFileRecord; break;
                case 0x02: recordType = HexRecordType.extendedSegmentAddressRecord; break;
                case 0x04: recordType = HexRecordType.extendedLinearAddressRecord; break;
                default: recordType = HexRecordType.invalidRecord; break;
            }
            // Types 3 and 5 fall to the default case and throw.
            if (recordType == HexRecordType.invalidRecord) throw new Exception("Invalid record type encountered");

            checksum = Convert.ToByte(line.Substring(9 + (recordLength * 2), 2), 16);

            // Holds the length, address, type and data bytes. The colon and the two checksum
            // characters are left out, so the checksum is not summed.
            byte[] theData = new byte[(line.Length - 3) / 2];
            for (int i = 0; i < (line.Length - 3) / 2; i++)
            {
                theData[i] = Convert.ToByte(line.Substring(1 + (i * 2), 2), 16);
            }

            byte checksumCalc = 0;
            foreach (byte b in theData)
            {
                checksumCalc += b;
            }
            unchecked
            {
                // The sum wraps modulo 256 and is negated in two's complement. Example
                // ":00000001FF": bytes 00 00 00 01 sum to 1, and ~1 + 1 gives 0xFF, which matches
                // the stored checksum.
                checksumCalc = (byte)(~checksumCalc + 1);
            }

            if (checksum != checksumCalc) throw new Exception("Missing  or invalid checksum");
                
            data = new byte[recordLength];
            // Skips the four header bytes and copies the recordLength data bytes.
            System.Array.Copy(theData, 4, data, 0, theData.Length - 4);

            if (recordType == HexRecordType.extendedLinearAddressRecord)
            {
                // The upper 16 bits of the 32-bit address for the data records that follow;
                // HexFile shifts it left by 16.
                extendedLinearAddress = Convert.ToUInt32(line.Substring(9, 4), 16);
            }
            else if (recordType == HexRecordType.extendedSegmentAddressRecord)
            {
                extendedSegmentAddress = Convert.ToUInt32(line.Substring(9, 4), 16);
            }

            //Store off the raw data for sending to the device.
            rawDataRecord = new byte[(line.Length - 1) / 2];

            // Keeps every byte after the colon, the checksum included.
            for(int i = 0; i < ((line.Length - 1) / 2); ++i)
            {
                    rawDataRecord[i] = Convert.ToByte(line.Substring(1 + (i * 2), 2), 16);
            }
        }
    }
}
