/*
 * Static helpers for persisting objects and building file dialogs. JSON is written either through
 * CryptoHelper encryption and encoding or as plain text, and the encrypted form is read back by
 * reversing those steps. XML round-trips through XmlSerializer. The encrypted writer and reader
 * must keep the same two fixed strings for files to read back.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Windows.Forms;

namespace BravoLio.Bridge.Model
{
    public class Util
    {
        public static void WriteToJsonFile<T>(string filePath, T objectToWrite, bool append = false) where T : new()
        {
            TextWriter writer = null;
            try
            {
                // The data is serialized to JSON, then encrypted with the passphrase and salt
                // strings, then encoded to text; ReadFromJsonFile undoes these steps in reverse
                // order.
                string contentsToWriteToFile = CryptoHelper.Encode(CryptoHelper.Encrypt(JsonConvert.SerializeObject(objectToWrite), "ENCRYPTION_PASSPHRASE_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER"));
                writer = new StreamWriter(filePath, append);
                writer.Write(contentsToWriteToFile);
            }
            finally
            {
                // writer stays null if serialization or encryption throws, so the file is opened
                // only once its contents exist and is closed on any exit.
                if (writer != null)
                    writer.Close();
            }
        }

        /// <summary>
        /// Writes the same JSON without encryption or encoding, so its output is plain text rather
        /// than the form ReadFromJsonFile decodes.
        /// </summary>
        public static void WriteToJsonFileTest<T>(string filePath, T objectToWrite, bool append = false) where T : new()
        {
            TextWriter writer = null;
            try
            {
                string contentsToWriteToFile = JsonConvert.SerializeObject(objectToWrite);
                writer = new StreamWriter(filePath, append);
                writer.Write(contentsToWriteToFile);
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
        }

        public static T ReadFromJsonFile<T>(string filePath) where T : new()
        {
            try
            {
                // The whole file is decoded first and then decrypted with the same strings
                // WriteToJsonFile used; any failure reaches the caller.
                string original = CryptoHelper.Decrypt(CryptoHelper.Decode(File.ReadAllText(filePath)),
                        "ENCRYPTION_PASSPHRASE_PLACEHOLDER", "ENCRYPTION_SALT_PLACEHOLDER");
                return JsonConvert.DeserializeObject<T>(original);
            }
            catch (Exception ex)
            {
                //If it's making it here, then just rethrow.
                //Just causes mud throwing in potential troubleshooting
                //if error happens below.                
                throw ex;
            }
        }

        /// <summary>
        /// Serializes with the runtime type of classObject, loads the result into an XmlDocument
        /// and returns its InnerXml.
        /// </summary>
        public static string CreateXML(object classObject)
        {
            XmlDocument xmlDoc = new XmlDocument();

            XmlSerializer xmlSerializer = new XmlSerializer(classObject.GetType());
            using (MemoryStream xmlStream = new MemoryStream())
            {
                xmlSerializer.Serialize(xmlStream, classObject);
                // Without rewinding, Load would start reading at the end of the written data.
                xmlStream.Position = 0;
                xmlDoc.Load(xmlStream);
                return xmlDoc.InnerXml;
            }
        }

        /// <summary>
        /// classObject supplies only its runtime type; the returned object is a new instance read
        /// from the file.
        /// </summary>
        public static object CreateObject(string fPath, object classObject)
        {
            string inData = File.ReadAllText(fPath);

            XmlSerializer serializer = new XmlSerializer(classObject.GetType());

            //"classObject" now contains all of the data from your original object

            classObject = serializer.Deserialize(new StringReader(inData));

            return classObject;
        }

        /// <summary>
        /// The dialog is returned unshown, so the caller shows it and reads the chosen path.
        /// </summary>
        public static OpenFileDialog CreateOpenFileDialog(string filter, string defaultExt, string title)
        {
           OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = filter;

            dlg.DefaultExt = defaultExt;
            dlg.Title = title;

            return dlg;
        }

        /// <summary>
        /// Configured the same way as the open dialog and also returned unshown.
        /// </summary>
        public static SaveFileDialog CreateSaveFileDialog(string filter, string defaultExt, string title)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = filter;

            dlg.DefaultExt = defaultExt; // Default Extension of File
            dlg.Title = title; // Title for dialog box
            return dlg;
        }
    }
}
