using System;
using System.Collections.Generic;
using System.IO;

namespace Common
{
    /// <summary>
    /// Parses Intel HEX text into records and packs data records into fixed-size flash blocks.
    /// </summary>
    public class HexFile
    {
        public List<HexRecord> hexRecordList = null;

        public HexFile(byte[] firmwareHexFileUnencripted)
        {
            hexRecordList = new List<HexRecord>();
            ParseHexData(firmwareHexFileUnencripted);
        }

        /// <summary>
        /// Returns the 16-bit offset of the first data record, without any extended address; 0 when
        /// there are no data records.
        /// </summary>
        public UInt32 AddressOfFirstDataRecord()
        {
            foreach(HexRecord cr in hexRecordList)
            {
                if (cr.recordType != HexRecord.HexRecordType.dataRecord)
                    continue;
                else
                    return cr.address;
            }
            return 0;
        }

        /**
        The PIC 18 series processors are so close to the PIC24 processors, we can use the PIC24 high endurance enhanced flash binary format
        **/
        public List<byte[]> FlashDataArrayForPIC18()
        {
            List<byte[]> theFlashMemoryData = new List<byte[]>();
            //The flash row size here is 64 bytes.  Each flash row has an address and a length, so we need 64 - 6 = 58 byte for flash data per block.
            byte[] flashRowDataBuffer = new byte[58];
            UInt32 indexIntoFlashRowDataBuffer = 0;
            UInt32 blockStartAddress = 0;
            UInt32 hexFileRecordAddress = 0x00000000;
            bool getFirstBlockStartAddress = false;
            UInt32 recordNumber = 0;
            //Need to check if the last data is placed in program memory.
            foreach (HexRecord currentHexRecord in hexRecordList)
            {
                // Only among the last nine records, a record at offset 65528 (0xFFF8) stops
                // packing, so it and everything after it are left out.
                if (hexRecordList.Count - (++recordNumber) < 9)
                {
                    if (currentHexRecord.address == 65528U)
                    {
                        break;
                    }
                }
                
                if (currentHexRecord.recordType == HexRecord.HexRecordType.extendedLinearAddressRecord)
                {
                    // Later data addresses are offset by this upper 16 bits; extended segment
                    // records are ignored.
                    hexFileRecordAddress = currentHexRecord.extendedLinearAddress << 16;
                }
                else if (currentHexRecord.recordType == HexRecord.HexRecordType.dataRecord)
                {
                    var recordAddress = currentHexRecord.address + (hexFileRecordAddress);
                    //This is the first record we found in the sequence
                    if (!getFirstBlockStartAddress)
                    {
                        blockStartAddress = recordAddress;
                        getFirstBlockStartAddress = true;
                    }
                    //Need to pad any empty space.
                    if (blockStartAddress != recordAddress)
                    {
                        while (blockStartAddress < recordAddress)
                        {
                            flashRowDataBuffer[indexIntoFlashRowDataBuffer++] = 0xFF;
                            ++blockStartAddress;

                            //If we have used up our 58 byte buffer allotment, make another buffer.
                            if (indexIntoFlashRowDataBuffer >= 58)
                            {
                                theFlashMemoryData.Add(flashRowDataBuffer);
                                flashRowDataBuffer = new byte[58];
                                indexIntoFlashRowDataBuffer = 0;
                            }
                        }
                    }
                    for (uint i = 0; i < currentHexRecord.recordLength; ++i)
                    {
                        flashRowDataBuffer[indexIntoFlashRowDataBuffer++] = currentHexRecord.data[i];
                        ++blockStartAddress;

                        //If we have used up our 58 byte buffer allotment, make another buffer.
                        if (indexIntoFlashRowDataBuffer >= 58)
                        {
                            theFlashMemoryData.Add(flashRowDataBuffer);
                            flashRowDataBuffer = new byte[58];
                            indexIntoFlashRowDataBuffer = 0;
                        }
                            
                    }
                }
            }

            //This fills in the rest of the last block
            if (indexIntoFlashRowDataBuffer != 0x00000000)
            {
                for(uint i = indexIntoFlashRowDataBuffer; i < 58; ++i)
                {
                    flashRowDataBuffer[indexIntoFlashRowDataBuffer++] = 0xFF;
                    ++blockStartAddress;
                }
                theFlashMemoryData.Add(flashRowDataBuffer);
            }

            return theFlashMemoryData;
        }

        void ParseHexData(byte[] hexData)
        {
            Stream inputStream = new MemoryStream(hexData);
            StreamReader inputStreamReader = new StreamReader(inputStream);
            string allHexData = inputStreamReader.ReadToEnd();

            // The final split element is dropped because it is expected to be the empty text after
            // the last newline. A file without a trailing newline therefore loses its last record.
            string[] lines = allHexData.Replace("\r", "").Split('\n');
            for (int i = 0; i < (lines.Length-1); i++)
            {
                string line = lines[i];
                HexRecord newHexRecord = new HexRecord(line);

                hexRecordList.Add(newHexRecord);
            }
        }
    }
}
