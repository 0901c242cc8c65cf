using System;
using System.IO;
using System.Xml.Linq;
using TBTestServiceActiveXInterface;

namespace WriteTestData
{
    /// <summary>
    /// Queues one production-test result the way a production test tool does, through
    /// PTDataTestReportWrapper.WriteTestData, and prints what it returned.
    /// Usage: WriteTestData productId manufacturer testStation true|false [testTime]
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 4)
            {
                Console.WriteLine("Usage: WriteTestData productId manufacturer testStation true|false [testTime]");
                return 2;
            }
            // BravoLio's start creates the queue file on the test machine; do the same when it is missing.
            const string queueFolder = @"C:\ProgramData\SelriMex\Shared\ProductionTestDataQueue\";
            if (!Directory.Exists(queueFolder))
            {
                Directory.CreateDirectory(queueFolder);
                new XDocument(new XElement("QueueTest", new XElement("Product"))).Save(queueFolder + "ProductionTestServiceQueue.xml");
            }
            DateTime testTime = args.Length > 4 ? DateTime.Parse(args[4]) : DateTime.Now;
            bool queued = new PTDataTestReportWrapper().WriteTestData(args[0], args[1], args[2], bool.Parse(args[3]), testTime);
            Console.WriteLine("WriteTestData returned {0}", queued);
            return queued ? 0 : 1;
        }
    }
}
