using System.Xml.Serialization;

namespace Common.DTO
{
    /// <summary>
    /// The file names of a product's assets (XML), e.g. &lt;Firmware&gt;1234.vtbhex&lt;/Firmware&gt;. An entry the
    /// product has no file for is left out and stays null.
    /// </summary>
    public class AssetManifest
    {
        public Entry VoicePrompt { get; set; }
        public Entry Firmware { get; set; }
        public Entry EEPromSettings { get; set; }
        public Entry ExternalFlashBinary { get; set; }
        public Entry SecondFlashBinary { get; set; }
        public Entry BluetoothFirmware { get; set; }
        public Entry BluetoothEEProm { get; set; }
        public Entry BluetoothVPR { get; set; }
        public Entry TinyFlashBinary { get; set; }

        public class Entry
        {
            [XmlText]
            public string Value { get; set; }
        }
    }
}
