/*
 * Covers production-test helpers: AssetVersion parsing and ordering, the DeviceIdAsInt conversion,
 * the test-data queue written by PTDataTestReportWrapper, and AccessoryXFace's decoding of
 * response records. The queue test sets up or deletes the fixed queue file before each write and
 * reads it back as XML through QueuedProducts. The FWInfo test lays out RespFmt records in
 * unmanaged memory and passes them to onResponse_Event as a library response. The registered
 * callback then captures the decoded pairs.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Accessory_XFace;
using ProductionDBTest.Net.DTO;
using TBTestServiceActiveXInterface;
using Xunit;

namespace Tests
{
    public class TestReportTests
    {
        [Fact]
        public void AssetVersionParsesAndOrdersByItsFourNumbers()
        {
            // Versions are compared number by number, so a 10 in the third place beats a 9 there
            // even though the fourth number is smaller.
            var version = AssetVersion.HydrateFromPlatformVersionString("1.2.10.4");
            Assert.Equal("1.2.10.4", version.ToPlatformVersionString());
            Assert.True(version > AssetVersion.HydrateFromPlatformVersionString("1.2.9.7"));
            // Equality compares only the four numbers and ignores Application.
            Assert.True(version == new AssetVersion { Major = 1, Minor = 2, Release = 10, Optional = 4, Application = "other" });
            // A null version orders below any version.
            Assert.True(null < version);
            Assert.Throws<IndexOutOfRangeException>(() => AssetVersion.HydrateFromPlatformVersionString("1.2.3"));
        }

        [Fact]
        public void DeviceIdAsIntReadsDecimalThenHex()
        {
            // The id is tried as decimal first. 1A fails that and reads as hex, giving 26, and
            // with no id the result is 0.
            Assert.Equal(10, new TrackingTestReportByStatus { DeviceId = "10" }.DeviceIdAsInt);
            Assert.Equal(26, new TrackingTestReportByStatus { DeviceId = "1A" }.DeviceIdAsInt);
            Assert.Equal(0, new TrackingTestReportByStatus().DeviceIdAsInt);
        }

        // The queue file's Windows path is one file name in the working directory under Mono.
        private const string Queue = @"C:\ProgramData\SelriMex\Shared\ProductionTestDataQueue\ProductionTestServiceQueue.xml";

        /// <summary>
        /// The stream is closed before returning, so the wrapper can write the file again.
        /// </summary>
        private static XElement[] QueuedProducts()
        {
            using (var stream = File.OpenRead(Queue))
                return XDocument.Load(stream).Root.Elements("Product").ToArray();
        }

        [Fact]
        public void WriteTestDataQueuesAnEntryOnlyForListedProductsAndStationsAndKeepsACorruptQueue()
        {
            var wrapper = new PTDataTestReportWrapper();
            // The queue starts with one empty Product, so a single accepted write makes two.
            File.WriteAllText(Queue, "<QueueTest><Product /></QueueTest>");

            Assert.True(wrapper.WriteTestData("8553", "TT", "T3", true, new DateTime(2020, 5, 6, 7, 8, 9)));
            var entry = QueuedProducts().Last();
            Assert.Equal(2, QueuedProducts().Length);
            Assert.Equal("8553", (string)entry.Element("ProductId"));
            Assert.Equal("T3", (string)entry.Element("TestStation"));
            Assert.Equal("true", (string)entry.Element("TestStatus"));

            // An unlisted product or a station not listed for the product writes nothing and
            // returns false.
            Assert.False(wrapper.WriteTestData("9999", "TT", "T3", true, DateTime.Now));
            Assert.False(wrapper.WriteTestData("8553", "TT", "T30", true, DateTime.Now));
            Assert.Equal(2, QueuedProducts().Length);

            // a corrupt queue is kept and the entry refused; a missing queue is created with the entry
            File.WriteAllText(Queue, "not a queue");
            // A corrupt queue is left unchanged and the entry is refused.
            Assert.False(new PTDataTestReportWrapper().WriteTestData("14905", "INN", "ButtonTool", false, DateTime.Now));
            Assert.Equal("not a queue", File.ReadAllText(Queue));
            File.Delete(Queue);
            // Without a file, the write creates the queue holding just this entry.
            Assert.True(new PTDataTestReportWrapper().WriteTestData("14905", "INN", "ButtonTool", false, DateTime.Now));
            Assert.Equal("14905", (string)QueuedProducts().Single().Element("ProductId"));
        }

        [Fact]
        public void AccessoryXFaceDecodesAnFWInfoResponse()
        {
            // FWInfo as the accessory library sends it: FWTech, setZeroValid, setOneValid,
            // currentFWSet, nextFWSet, appActive (Bool values are 4-byte BOOLs).
            var fields = new[] { Tuple.Create(ParamType.UInt8, "FWTech", 1), Tuple.Create(ParamType.Bool, "setZeroValid", 1),
                Tuple.Create(ParamType.Bool, "setOneValid", 0), Tuple.Create(ParamType.UInt8, "currentFWSet", 1),
                Tuple.Create(ParamType.UInt8, "nextFWSet", 0), Tuple.Create(ParamType.Bool, "appActive", 1) };
            // One RespFmt per field, laid out back to back. Each record's value points at its own
            // 4-byte block holding the number.
            int size = Marshal.SizeOf(typeof(RespFmt));
            IntPtr records = Marshal.AllocHGlobal(size * fields.Length);
            for (int i = 0; i < fields.Length; i++)
            {
                IntPtr value = Marshal.AllocHGlobal(4);
                Marshal.WriteInt32(value, fields[i].Item3);
                // false because the target block is fresh memory with no old structure to free.
                Marshal.StructureToPtr(new RespFmt { id = fields[i].Item1, name = fields[i].Item2, size = 4, value = value }, records + i * size, false);
            }

            Tuple<string, object>[] decoded = null;
            var xface = new AccessoryXFace();
            // The callback keeps the decoded name-value pairs for the asserts below.
            xface.setResponseCallback((command, values, stat) => decoded = values);
            xface.onResponse_Event("FWInfo", fields.Length, records, Status.Success);

            // UInt8 values come back as byte and 4-byte Bool values as bool, in record order.
            Assert.Equal(new object[] { (byte)1, true, false, (byte)1, (byte)0, true }, decoded.Select(v => v.Item2).ToArray());
            Assert.Equal("appActive", decoded[5].Item1);
        }
    }
}
