using System;
using System.IO;
using System.Linq;
using BravoLio.Bridge.Model;
using BravoLio.Helper;
using BravoLio.Manager;
using Common;
using Common.ApiDevices.TwoPointFive;
using Common.DTO;
using EliteUSB;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The dashboard's presets live in files under FileLocations (pointed at a folder of the test's
    /// own here) and belong to the connected device.
    /// </summary>
    public class DashboardTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string[] savedPaths = { FileLocations.SharedDataPath, FileLocations.SharedGlobalPresetDataPath, FileLocations.SharedGlobalPresetTempDataPath };

        public DashboardTests()
        {
            Directory.CreateDirectory(dir);
            FileLocations.SharedDataPath = dir;
            FileLocations.SharedGlobalPresetDataPath = Path.Combine(dir, "GlobalPreset.json");
            FileLocations.SharedGlobalPresetTempDataPath = Path.Combine(dir, "GlobalPresetTemp.json");
        }

        public void Dispose()
        {
            FileLocations.SharedDataPath = savedPaths[0];
            FileLocations.SharedGlobalPresetDataPath = savedPaths[1];
            FileLocations.SharedGlobalPresetTempDataPath = savedPaths[2];
            Directory.Delete(dir, true);
        }

        [Fact]
        public void UtilitiesReadsBackTheVersionItStoresAndConvertsHeadSizes()
        {
            VersionInfo current = Utilities.GetCurrentAppVersion();
            Assert.Equal(0, current.CompareTo(Utilities.GetAppVersionFromString(current.ToString())));
            Assert.Equal("0.0.0.0", Utilities.GetAppVersionFromString("1.2.3").ToString());

            Assert.Equal(3.94, Utilities.ConvertCmToIn(10));
            Assert.Equal(10, Utilities.ConvertInToCM(3.94));
        }

        [Fact]
        public void GlobalPresetsOfTheConnectedHeadsetAreCreatedRenamedDeletedAndReloaded()
        {
            var manager = GlobalPresetManager.Shared;
            CommonDeviceManager.InitDefaultManager();
            SimulatedDevice headset = SimulatedDevice.Plug(new LongBowRx().VendorId, new LongBowRx().ApplicationId);
            try
            {
                // The headset keeps its presets under its transmitter's id.
                int deviceId = new LongBowTx().ApplicationId;
                Assert.Equal(deviceId, Utilities.GetConnectedDeviceIdForGettingPreset());

                var presets = manager.CreateNewGlobalPresets(0, "Default", false, null, false);
                manager.SaveGlobalPreset(manager.UpdateListGlobalPreset(Utilities.GetCurrentAppVersion(), deviceId, presets, null));
                for (int key = 1; manager.IsAllowToCreateGlobalPreset(presets); key++)
                {
                    var preset = new GlobalPreset(key, "Preset " + key, false, new Preset(presets[0].preset), false);
                    manager.SaveGlobalPreset(preset);
                    presets.Insert(1, preset);
                }

                // No working copy yet, so the stored file is read.
                var reloaded = manager.GetGlobalPresets();
                Assert.Equal(5, reloaded.Count);
                Assert.Equal(11, reloaded.Single(p => p.key == 0).preset.macroList.Count);

                presets = manager.RenameGlobalPreset(presets, presets[1]);
                Assert.True(presets[1].isNew);
                presets[1].presetName = "Arena";
                manager.SaveGlobalPreset(presets[1]);
                Assert.Equal("Arena", manager.GetGlobalPresetByPresetId(presets[1].key).presetName);

                // The stored file loses the preset; the working copy becomes the list without it
                // and is what the next load reads.
                var deleted = presets[2];
                presets.Remove(deleted);
                manager.DeleteGlobalPreset(presets, deleted);
                Assert.Null(manager.GetGlobalPresetByPresetId(deleted.key));
                reloaded = manager.GetGlobalPresets();
                Assert.Equal(new[] { 0, 1, 2, 4 }, reloaded.Select(p => p.key).OrderBy(k => k));
                Assert.True(manager.IsAllowToCreateGlobalPreset(reloaded));
                Assert.Equal(new[] { deviceId }, manager.ReadGlobalPresetFromFile(FileLocations.SharedGlobalPresetDataPath).ListDeviceConnected.Select(d => d.DeviceId));
            }
            finally
            {
                headset.Unplug();
                CommonDeviceManager.DisposeDefaultManager();
            }

            Assert.Null(manager.GetGlobalPresets());
        }

        [Fact]
        public void GamePresetsAreExportedAndImportedAsXmlUpToEight()
        {
            var manager = GamePresetManager.Shared;
            string file = Path.Combine(dir, "GamePreset.xml");
            var preset = new GamePreset(6, "Arena", false, false, new Band());
            preset.band.band3.game = 4;

            manager.ExportGamePresetToFile(preset, file);
            Assert.True(manager.ImportGamePresetFromFile(file));
            var stored = manager.GetStoredPresets().Single();
            // The first key after the four factory presets.
            Assert.Equal(4, stored.key);
            Assert.Equal(4, stored.band.band3.game);

            // The same name again replaces the stored preset.
            Assert.True(manager.ImportGamePresetFromFile(file));
            Assert.Single(manager.GetStoredPresets());

            for (int i = 1; i <= 4; i++)
            {
                preset.presetName = "Preset " + i;
                manager.ExportGamePresetToFile(preset, file);
                Assert.Equal(i < 4, manager.ImportGamePresetFromFile(file));
            }

            Assert.Equal(new[] { 4, 5, 6, 7 }, manager.GetStoredPresets().Select(p => p.key));

            // Back from the advanced settings the dashboard lists the factory and stored presets again
            // (LoadPreset), so its next save keeps the imports.
            var shown = Enumerable.Range(0, GamePresetManager.FACTORY_COUNT).Select(key => new GamePreset(key, "Factory", false, false, new Band()));
            manager.SaveGamePresets(shown.Concat(manager.GetStoredPresets()));
            Assert.Equal(new[] { "Arena", "Preset 1", "Preset 2", "Preset 3" }, manager.GetStoredPresets().Select(p => p.presetName));
        }
    }
}
