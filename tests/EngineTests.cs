using System;
using System.Linq;
using System.Text;
using Common;
using Xunit;

namespace Tests
{
    public class EngineTests
    {
        [Fact]
        public void LicenseKeysSelectTheirDeviceLists()
        {
            var all = (CommonDeviceAdapterIds[])Enum.GetValues(typeof(CommonDeviceAdapterIds));
            var excluded = new[] { CommonDeviceAdapterIds.Hypersound1000_Tx, CommonDeviceAdapterIds.GlockATx, CommonDeviceAdapterIds.PMDT, CommonDeviceAdapterIds.SquirtGun };

            License consumer = LicenseManager.GetLicenseByKey("CSR");
            Assert.Equal(LicenseLevel.Consumer, consumer.Level);
            Assert.Equal(all.Except(excluded), consumer.AllowedDevices);
            Assert.Equal(consumer.AllowedDevices, LicenseManager.GetLicenseByKey("csr").AllowedDevices);

            Assert.Equal(all, LicenseManager.GetLicenseByKey("TB").AllowedDevices);
            License fcon = LicenseManager.GetLicenseByKey("FCON");
            Assert.Equal(LicenseLevel.Manufacturer, fcon.Level);
            Assert.Equal(new[] { CommonDeviceAdapterIds.Raptor, CommonDeviceAdapterIds.Raptor_Tx }, fcon.AllowedDevices);
        }

        [Fact]
        public void HexFileParsesRecordsAndPacksPic18Rows()
        {
            var hex = new HexFile(Encoding.ASCII.GetBytes(":020000040001F9\r\n:04000000DEADBEEFC4\r\n:02000800CAFE2E\r\n:00000001FF\r\n"));

            Assert.Equal(4, hex.hexRecordList.Count);
            Assert.Equal(1u, hex.hexRecordList[0].extendedLinearAddress);
            Assert.Equal(new byte[] { 0xDE, 0xAD, 0xBE, 0xEF }, hex.hexRecordList[1].data);
            Assert.Equal(HexRecord.HexRecordType.endOfFileRecord, hex.hexRecordList[3].recordType);

            // One 58-byte row: the gap up to 0x10008 and the tail are filled with 0xFF.
            byte[] row = Assert.Single(hex.FlashDataArrayForPIC18());
            var expected = Enumerable.Repeat((byte)0xFF, 58).ToArray();
            new byte[] { 0xDE, 0xAD, 0xBE, 0xEF }.CopyTo(expected, 0);
            new byte[] { 0xCA, 0xFE }.CopyTo(expected, 8);
            Assert.Equal(expected, row);
        }

        [Fact]
        public void HexRecordWithWrongChecksumIsRejected()
        {
            var ex = Assert.Throws<Exception>(() => new HexFile(Encoding.ASCII.GetBytes(":04000000DEADBEEFC5\n")));
            Assert.Contains("checksum", ex.Message);
        }
    }
}
