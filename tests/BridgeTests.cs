using System;
using System.IO;
using BravoLio.Bridge.Model;
using Xunit;

namespace Tests
{
    public class BridgeTests
    {
        static string TempFile() => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".tmp");

        [Fact]
        public void UtilJsonFileIsEncryptedAndReadsBack()
        {
            string path = TempFile();
            Util.WriteToJsonFile(path, new CommonPreset(7, "Arena", true, false));
            string text = File.ReadAllText(path);
            Assert.DoesNotContain("Arena", text);
            Convert.FromBase64String(text);

            CommonPreset back = Util.ReadFromJsonFile<CommonPreset>(path);
            Assert.Equal(7, back.key);
            Assert.Equal("Arena", back.presetName);
            Assert.True(back.isNew);

            // The plain "test" writer is not readable by the encrypted reader.
            Util.WriteToJsonFileTest(path, back);
            Assert.Contains("Arena", File.ReadAllText(path));
            Assert.ThrowsAny<Exception>(() => Util.ReadFromJsonFile<CommonPreset>(path));
            File.Delete(path);
        }

        [Fact]
        public void UtilXmlFileReadsBack()
        {
            string path = TempFile();
            var preset = new MicPreset(3, "Studio", false, true, new Band());
            preset.band.band4.mic = -6;
            File.WriteAllText(path, Util.CreateXML(preset));

            var back = (MicPreset)Util.CreateObject(path, new MicPreset());
            Assert.Equal("Studio", back.presetName);
            Assert.True(back.IsEditing);
            Assert.Equal(-6, back.band.band4.mic);
            File.Delete(path);
        }
    }
}
