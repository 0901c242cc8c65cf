using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Net;
using System.Xml.Linq;
using System.IO;
using ProductionDBTest.Net.DTO;

namespace TBTestServiceActiveXInterface
{
    /// <summary>
    /// Exposed to COM callers under the ProgId below; the public parameterless constructor is what
    /// lets COM create an instance.
    /// </summary>
    [ComVisible(true)]
    [ProgId("TBTestServiceActiveXInterface.PTDataTestReportWrapper")]
    public class PTDataTestReportWrapper
    {
        private static readonly Guid WINUSB_INTERFACE_ID = Guid.Parse("58d07210-27c1-11dd-bd0b-0800200c9a66");
        private static readonly Guid DEFAULT_INTERFACE_ID = Guid.Empty;

    
        public PTDataTestReportWrapper()
        {
            
        }        
        /// <summary>
        /// This Metho data Queue Prdocution test
        /// </summary>
        /// <param name="productId"> Queue test for which Product ID</param>
        /// <param name="manufacturer">Queue test for which Manufacturer</param>
        /// <param name="testStation">Test station </param>
        /// <param name="testStatus">Test status</param>
        /// <param name="testTime">Test Time</param>
        /// <returns></returns>
        public  bool WriteTestData(string productId, string manufacturer, string testStation, bool testStatus, DateTime testTime)
        {
            // Stays false for rejected input and after a logged failure; true means the result
            // passed every list check.
            bool success = false;
            /// Define Collection
            /// who product id can write qeue data
            List<String> productIds = new List<string>
            {
                "8553","8554","8556","8558","8562","8563","8560","8561","8482","8481","8525","8524","8570","8571","8566","8567","8571","8567","8578","8576","8579","8583","8582","8581","8588","14905","14903","8590","8585","8592","8593","14907","14909","14913","14911","8598","8599","8600","8601","8607","8609","8613","8611","8621","8625","8692","8690","8615",
                "8719","8717","8715","8713","8712","68","73","67","322","76","75","66","70","77","321","72","71","65","78","8621","8588","8724","8721","8722"
            };
            /// who manufacturer can write queue data
            List<string> manufacturers = new List<string>
            {
                "SELREREX","TT","FCON","INN","AMPACS"
            };
            /// Test test station who can test station
            List<string> testStations = new List<string>
            {
                "ProgrammingTool","ButtonTool","FactoryDefaultsTool",
                "ListeningTestTool","TestCommonUT",
                "CommandTool","T1","T2","T3","T4","T5","T6","T7",
                "T8","T9","T10","T11","T12","T13","T14","T15",
                "T16","T17","T18","T19","T20","T21","T22","T23",
                "T24","T25","T26","T27","T28","T29"                
            };
            /// Local File Xml path
            string queuePath = @"C:\ProgramData\SelriMex\Shared\ProductionTestDataQueue\ProductionTestServiceQueue.xml";

            // Failures on an existing file, and exceptions thrown while creating a new file in the
            // catch below, reach the outer handler; it appends the message to the log and returns false.
            try
            {
                // Set value to income a Local Queue test
                ProductionToolDbTestParameters dbTestParam = new ProductionToolDbTestParameters
                                                                        {
                                                                            ProductId=productId,
                                                                            Manufacturer=manufacturer,
                                                                            TetStation=testStation,
                                                                            Status=testStatus,
                                                                            TimeTest=testTime
                                                                        };
                try
                {
                    //Check Condition
                    if (!productIds.Contains(productId) || !manufacturers.Contains(manufacturer) || !testStations.Contains(testStation))
                        success = false;
                    else
                    {
                        // When the queue file does not exist, the else branch throws and the
                        // catch below creates a new file holding this record.
                        if (File.Exists(queuePath))
                        {
                            ////Open Local Xml  Que test file
                            XDocument xDoc = XDocument.Load(queuePath);

                            //Add Queue data into Local File 
                            XElement product = new XElement("Product",
                                                            new XElement("ProductId", dbTestParam.ProductId),
                                                            new XElement("Manufacturer", dbTestParam.Manufacturer),
                                                            new XElement("TestStation", dbTestParam.TetStation),
                                                            new XElement("TestStatus", dbTestParam.Status),
                                                            new XElement("TestTime", dbTestParam.TimeTest));

                            // Requires the root element to be named QueueTest; if it is missing,
                            // Element returns null, the Add call throws, and the error is logged
                            // with the existing file left as it is.
                            xDoc.Element("QueueTest").Add(product);
                            
                            //Save Local File after Queue test
                            xDoc.Save(@"C:\ProgramData\SelriMex\Shared\ProductionTestDataQueue\ProductionTestServiceQueue.xml");
                        }
                        else
                            throw new FileNotFoundException("Queue file not found.", queuePath);
                        // Reached only when the file was appended to and saved.
                        success = true;
                    }  
                }
                catch (Exception) // As exception for can not Load Local File 
                {
                    if (File.Exists(queuePath))
                        throw;
                    //Create new File Local for Test queue data
                    XDocument xDoc = new XDocument(

                                new XElement("QueueTest",

                                        new XElement("Product",
                                                    new XElement("ProductId", dbTestParam.ProductId),
                                                    new XElement("Manufacturer", dbTestParam.Manufacturer),
                                                    new XElement("TestStation", dbTestParam.TetStation),
                                                    new XElement("TestStatus", dbTestParam.Status),
                                                    new XElement("TestTime", dbTestParam.TimeTest))
                                               )
                                         );
 
                    xDoc.Save(@"C:\ProgramData\SelriMex\Shared\ProductionTestDataQueue\ProductionTestServiceQueue.xml");

                    // Set only after the rebuilt file was saved without throwing.
                    success = true;
                }
               
            }
            catch (Exception error)
            {
                //writing error into log file
                File.AppendAllText(@"C:\ProgramData\SelriMex\Shared\ProductionTestDataQueue\SystemLogs.txt", error.Message + "\r\n");
            }

            return success;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// This Method using check internet connection
        /// </summary>
        /// <returns>return internet connection</returns>
        public static bool checkInternetConnection()
        {
            // Only host-name resolution is tried, so true means DNS answered, possibly from a
            // local cache; no connection to the host is opened.
            try
            {
                 Dns.GetHostEntry("www.google.com");
                 return true;
            }
            catch 
            {
                // Any failure, including a resolver timeout, is reported as no connectivity rather
                // than thrown to the caller.
                return false;
            }
        }
    }
}
