/*
 * Exercises bridge-side pieces against a SimulatedDevice plugged for each test: a scheduled device
 * operation, dialog view models publishing through the default Messenger, Util's encrypted JSON
 * storage, and workflows built from nodes. Each test that plugs a device unplugs it in finally, so
 * a failed assertion does not leave it plugged for later tests. RunOnJetta is the shared path for
 * the workflow tests. It builds the nodes and the context against one CommonDevice and runs the
 * workflow. It then lets the caller inspect the simulated device and returns the last
 * WorkflowChanged event, whose type tells success from error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BravoLio.Bridge.Model;
using BravoLio.Bridge.ViewModel.Dialog;
using Common;
using Common.ApiDevices.TwoPointFive;
using Common.DTO;
using Common.Messaging;
using Common.Workflow;
using Common.Workflow.Messages;
using Common.Workflow.Nodes;
using EliteUSB;
using Xunit;

namespace Tests
{
    public class BridgeTests
    {
        /// <summary>
        /// Only a fresh random name in the temp folder; nothing exists on disk until a caller
        /// writes to it, so parallel calls never share a file.
        /// </summary>
        static string TempFile() => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".tmp");

        [Fact]
        public void ScheduledOperationRunsAtItsIntervalOnThePluggedDeviceAndStopsWhenItIsRemoved()
        {
            var jetta = new Jetta();
            // The default device manager is set up before the device is plugged and torn down last
            // in finally, after the scheduled manager and the device.
            CommonDeviceManager.InitDefaultManager();
            SimulatedDevice simulated = SimulatedDevice.Plug(jetta.VendorId, jetta.ApplicationId);
            var manager = new ScheduledDeviceOperatonManager();
            // Run times in milliseconds since the start. The callback runs while the test thread
            // polls, so every access to the list is under lock(runs).
            var runs = new List<long>();
            object seen = null;
            Stopwatch clock = Stopwatch.StartNew();
            try
            {
                // The first run throws; the device is unlocked and the run is tried again a tick later.
                manager.AddScheduledOperation(jetta.VendorId, jetta.ApplicationId, (device, data) =>
                {
                    seen = device.PropertyContainer.GetType().Name + " " + data;
                    lock (runs) runs.Add(clock.ElapsedMilliseconds);
                    // The count is read after the add, so only the first run throws, and the later
                    // entries are the retry and the regular runs.
                    if (runs.Count == 1) throw new InvalidOperationException("first run");
                }, 2, "battery");

                // Waits up to 10 s for three runs: the failed one, its retry and one scheduled
                // run.
                Assert.True(SpinWait.SpinUntil(() => { lock (runs) return runs.Count >= 3; }, 10000));
                // runs[1] is the retry and runs[2] the next regular run, so their gap should match
                // the interval of 2 passed above, read here as seconds; 1900..4000 ms leaves room
                // for timer slack.
                lock (runs) Assert.InRange(runs[2] - runs[1], 1900, 4000);
                // The callback receives the device, whose property container is a Jetta, and the
                // data object given when the operation was added.
                Assert.Equal("Jetta battery", seen);

                simulated.Unplug();
                int count;
                lock (runs) count = runs.Count;
                Thread.Sleep(2500);
                // After unplugging, at most one run already under way may still be recorded. Over
                // the following 5 s the count must not grow further.
                lock (runs) Assert.InRange(runs.Count, count, count + 1);
                Thread.Sleep(2500);
                lock (runs) Assert.InRange(runs.Count, count, count + 1);
            }
            finally
            {
                manager.Dispose();
                // Unplugs again so the device is removed even when an assertion failed before the
                // first unplug.
                simulated.Unplug();
                CommonDeviceManager.DisposeDefaultManager();
            }
        }

        [Fact]
        public void DialogOkPublishesTheReturnMessageThenClosesOrClosesTheApplication()
        {
            // The default Messenger is shared, so only publishes made on this test's thread are
            // recorded.
            int thread = Thread.CurrentThread.ManagedThreadId;
            var published = new List<MessengerEventArgs>();
            EventHandler<MessengerEventArgs> record = (sender, e) => { if (Thread.CurrentThread.ManagedThreadId == thread) published.Add(e); };
            string[] keys = { "APP_USER_CONFIRMED", "NAV_CHANGE_DIALOG", "APP_CLOSE" };
            // Subscribes to the shared default Messenger, which is why the handlers are removed in
            // finally.
            foreach (string key in keys) Messenger.DefaultMessenger.Subscribe(key, record);
            try
            {
                var info = new DialogMessageInfo
                {
                    Title = "Replace?", SubTitle = "Preset 2",
                    ReturnMessage = new NavigationMessage(ContentViews.Splash) { Workflow = WorkflowTypes.FlashPreset },
                    ReturnMessageKey = "APP_USER_CONFIRMED"
                };
                var dialog = new OkWithSubTitleViewModel();
                // An update carrying no DialogMessageInfo comes first; the later update with info
                // must still set SubTitle.
                dialog.Update(new NavigationMessage(DialogViews.YesNo, null));
                dialog.Update(new NavigationMessage(DialogViews.YesNo, info));
                Assert.Equal("Preset 2", dialog.SubTitle);

                // OK publishes the return message under its key, then NAV_CHANGE_DIALOG with
                // dialog None, which closes the dialog.
                dialog.OkCommand.Execute(null);
                Assert.Equal(new[] { "APP_USER_CONFIRMED", "NAV_CHANGE_DIALOG" }, published.Select(e => e.Key));
                Assert.Same(info.ReturnMessage, published[0].Message);
                Assert.Equal(DialogViews.None, ((NavigationMessage)published[1].Message).Dialog);

                // A return message that is itself a dialog change is not followed by a close.
                published.Clear();
                info.ReturnMessageKey = "NAV_CHANGE_DIALOG";
                dialog.OkCommand.Execute(null);
                Assert.Same(info.ReturnMessage, published.Single().Message);

                published.Clear();
                // With ExitOnClose, OK publishes APP_CLOSE alone, without the return message.
                info.ExitOnClose = true;
                dialog.OkCommand.Execute(null);
                Assert.Equal("APP_CLOSE", published.Single().Key);

                // An address given twice is linked each time, once.
                var link = new OkWithLinkViewModel();
                link.Update(new NavigationMessage(DialogViews.GeneralError, new DialogMessageInfo { Message = "See www.example.com, then www.example.com" }));
                Assert.Equal("See <a href='http://www.example.com'>www.example.com</a>, then <a href='http://www.example.com'>www.example.com</a>", link.MessageWithLink);
            }
            finally
            {
                foreach (string key in keys) Messenger.DefaultMessenger.Unsubscribe(key, record);
            }
        }

        [Fact]
        public void UtilJsonFileIsEncryptedAndReadsBack()
        {
            string path = TempFile();
            Util.WriteToJsonFile(path, new CommonPreset(7, "Arena", true, false));
            string text = File.ReadAllText(path);
            // The stored text must hide the name and be valid Base64; FromBase64String throws
            // otherwise, which fails the test.
            Assert.DoesNotContain("Arena", text);
            Convert.FromBase64String(text);

            CommonPreset back = Util.ReadFromJsonFile<CommonPreset>(path);
            Assert.Equal(7, back.key);
            Assert.Equal("Arena", back.presetName);
            Assert.True(back.isNew);

            // The plain "test" writer is not readable by the encrypted reader.
            Util.WriteToJsonFileTest(path, back);
            Assert.Contains("Arena", File.ReadAllText(path));
            // The plain JSON is not in the encoded form, so the decoding reader must throw on it.
            Assert.ThrowsAny<Exception>(() => Util.ReadFromJsonFile<CommonPreset>(path));
            File.Delete(path);
        }

        /// <summary>Runs the nodes on a plugged simulated Jetta; returns the workflow's last event.</summary>
        static WorkFlowEventArgs RunOnJetta(Func<CommonDevice, WorkflowContext> context, Action<SimulatedDevice> check, params Func<CommonDevice, WorkflowNode>[] nodes)
        {
            var jetta = new Jetta();
            SimulatedDevice simulated = SimulatedDevice.Plug(jetta.VendorId, jetta.ApplicationId);
            try
            {
                var device = new CommonDevice(jetta);
                // Each node factory gets the same CommonDevice, so the nodes and the context share
                // one device. The order of the nodes array is the order of the list.
                var workflow = new Workflow(new LinkedList<WorkflowNode>(nodes.Select(n => n(device))), context(device));
                WorkFlowEventArgs last = null;
                // Keeps only the latest event, overwriting earlier ones, so the caller sees how
                // the run ended.
                workflow.WorkflowChanged += (sender, e) => last = e;
                workflow.Run();
                check(simulated);
                return last;
            }
            finally
            {
                simulated.Unplug();
            }
        }

        [Fact]
        public void EepromUpdateWritesTheImageTheFileLoaderReadFromARawOrHexFile()
        {
            // 100 bytes of i * 7 truncated to a byte, so the values wrap: i = 40 gives 280, stored
            // as 24.
            byte[] image = Enumerable.Range(0, 100).Select(i => (byte)(i * 7)).ToArray();
            // The two files differ in extension and content: raw bytes in a .tmp file, hex text in
            // an .eeprom file. The same loader must yield the same image from both.
            string raw = TempFile(), hex = Path.ChangeExtension(TempFile(), ".eeprom");
            File.WriteAllBytes(raw, image);
            File.WriteAllText(hex, image.BytesToHex());
            try
            {
                foreach (string file in new[] { raw, hex })
                {
                    var loader = new EEPromFileLoader(file);
                    // The loader goes both into the context and in as the first node, so it reads
                    // the file before EepromUpdateProcess writes the image at offset 0x200. The
                    // check compares the 100 bytes from that offset.
                    WorkFlowEventArgs result = RunOnJetta(device => new AppWorkflowContext(device, WorkflowTypes.EEPromWrite, loader),
                        simulated => Assert.Equal(image, simulated.Eeprom.Skip(0x200).Take(100)),
                        device => loader, device => new EepromUpdateProcess(device, null, 0x200, WorkflowTolerance.None, int.MinValue));
                    Assert.Equal(WorkflowEventType.Finished, result.EventType);
                }

                // A file that cannot be read stops the workflow before anything is written.
                var missing = new EEPromFileLoader(raw + ".missing");
                // The test expects untouched EEPROM to read 0xFF, so an all-0xFF range shows that
                // nothing was written after the loader failed.
                Assert.Equal(WorkflowEventType.Errored, RunOnJetta(device => new AppWorkflowContext(device, WorkflowTypes.EEPromWrite, missing),
                    simulated => Assert.All(simulated.Eeprom.Skip(0x200).Take(100), b => Assert.Equal(0xFF, b)),
                    device => missing, device => new EepromUpdateProcess(device, null, 0x200, WorkflowTolerance.None, int.MinValue)).EventType);
            }
            finally
            {
                File.Delete(raw);
                File.Delete(hex);
            }
        }

        [Fact]
        public void JettaSettingWrittenToTheDeviceIsReadBackIntoTheMessage()
        {
            // The first node writes MicMonitor 2 and the second reads the device settings back.
            // The last event's message carries that value and the two true flags, as ShouldRefresh
            // and IsPareToConsole.
            WorkFlowEventArgs result = RunOnJetta(device => new AppWorkflowContext(device, null, WorkflowTypes.JettaSettings), simulated => { },
                device => new JettaSettingsProcess(device, WorkflowTolerance.None, JettaSettingsInfo.Setting.MicMonitor, 2, false, false),
                device => new JettaSettingsProcess(device, WorkflowTolerance.None, JettaSettingsInfo.Setting.GetDeviceSettings, 0, true, true));

            var message = Assert.IsType<JettaInfoMessage>(result.Message);
            Assert.True(message.ShouldRefresh && message.IsPareToConsole);
            Assert.Equal(2, message.MicMonitor);
        }
    }
}
