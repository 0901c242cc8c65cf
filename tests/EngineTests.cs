/*
 * Exercises the workflow engine against a simulated Elite USB device, along with the device lock
 * manager, version-based EEPROM patch selection, license key lookup and the hex file parser.
 * PlugDevice puts a simulated device on the bus for an adapter. TwoCommands builds a two-node
 * workflow that sends a version query and then a buttons query. Record collects every
 * WorkflowChanged event under a lock, because events may arrive on another thread. Tests that need
 * a working device unplug it in finally, while tests that need failing I/O unplug it right after
 * plugging it in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Common;
using Common.ApiDevices;
using Common.ApiDevices.Two;
using Common.ApiDevices.Two.Patches;
using Common.DTO;
using Common.Workflow;
using Common.Workflow.Messages;
using Common.Workflow.Nodes;
using EliteUSB;
using Xunit;

namespace Tests
{
    public class EngineTests
    {
        /// <summary>An Elite 800 Rx on the simulated bus (its replies echo the command byte).</summary>
        private static CommonDevice PlugDevice(out SimulatedDevice simulated)
        {
            ICommonDeviceAdapter adapter = CommonDeviceAdapterFactory.CreateAdapter(CommonDeviceAdapterIds.Elite800_Rx, false);
            // The simulated device is keyed by the adapter's vendor and application ids, so the
            // CommonDevice built on the same adapter talks to it; the caller owns the returned
            // SimulatedDevice and must Unplug it.
            simulated = SimulatedDevice.Plug(adapter.VendorId, adapter.ApplicationId);
            return new CommonDevice(adapter);
        }

        private static Workflow TwoCommands(CommonDevice device, WorkflowTolerance tolerance, int delayAfterReadMs, out WorkflowNode second)
        {
            // The buttons node is handed back through the out parameter so assertions can tell its
            // events from the version node's by reference.
            second = new GenericCommandProcess(device, tolerance, DiagHelper.queryButtons(), true);
            // Only the first node gets delayAfterReadMs, which leaves a pause after its read in
            // which a cancellation can land before the second node starts.
            return new Workflow(new LinkedList<WorkflowNode>(new WorkflowNode[] {
                new GenericCommandProcess(device, tolerance, DiagHelper.queryVersion(), true, 0, delayAfterReadMs), second }), new WorkflowContext(device));
        }

        private static List<WorkFlowEventArgs> Record(Workflow workflow)
        {
            var events = new List<WorkFlowEventArgs>();
            // The list itself is the lock object, so readers must take the same lock before
            // enumerating it.
            workflow.WorkflowChanged += (s, e) => { lock (events) events.Add(e); };
            return events;
        }

        [Fact]
        public void WorkflowManagerRunsTwoNodesInOrderAndFinishes()
        {
            CommonDevice device = PlugDevice(out SimulatedDevice simulated);
            try
            {
                Workflow workflow = TwoCommands(device, WorkflowTolerance.None, 0, out WorkflowNode second);
                List<WorkFlowEventArgs> events = Record(workflow);
                var finished = new ManualResetEvent(false);
                // Filters on the sender because DefaultManager is shared and raises events for
                // every workflow it runs.
                WorkFlowChangedHandler onFinished = (s, e) => { if (s == workflow && e.EventType == WorkflowEventType.Finished) finished.Set(); };
                WorkflowManager.DefaultManager.WorkflowChanged += onFinished;
                WorkflowManager.DefaultManager.StartWorkflow(workflow);
                // WaitOne returns false after 5 seconds, so a stalled run fails the assertion
                // instead of hanging the test.
                Assert.True(finished.WaitOne(5000));
                // Unsubscribes so the handler does not stay attached to the static manager after
                // this test.
                WorkflowManager.DefaultManager.WorkflowChanged -= onFinished;

                lock (events)
                {
                    // Progress is rolled up over both nodes; each reply is the device's echo of its command.
                    var progress = events.Where(e => e.EventType == WorkflowEventType.Progress).ToList();
                    // Two nodes each report two progress steps, giving four rolled-up values: the
                    // version node covers 0.25 and 0.5, and the buttons node covers 0.75 and 1.
                    // Assert.Equal compares the sequences in order, so a reordered event also
                    // fails.
                    Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 1f }, progress.Select(e => e.Progress));
                    // The second progress event carries the version node's response, and only its
                    // first byte is compared with the command.
                    Assert.Equal(DiagHelper.queryVersion()[0], ((GenericCommandMessage)progress[1].Message).Response[0]);
                    // The fourth progress value must come from the buttons node, checked by
                    // reference.
                    Assert.Same(second, progress[3].Node);
                    Assert.Equal(WorkflowEventType.Finished, events.Last().EventType);
                    // The Finished event carries the last node's message, which holds the buttons
                    // reply.
                    Assert.Equal(DiagHelper.queryButtons()[0], ((GenericCommandMessage)events.Last().Message).Response[0]);
                }
                // The device lock is released once the run has ended (just after Finished is raised).
                Assert.True(WorkflowManager.DefaultManager.CommunicationManager.ObtainDeviceLock(device, 5));
                // Releasing the lock taken just above leaves the shared manager free for later
                // tests.
                WorkflowManager.DefaultManager.CommunicationManager.UnlockDevice(device);
            }
            finally
            {
                // Unplugging in finally removes the simulated device even when an assertion fails.
                simulated.Unplug();
            }
        }

        [Fact]
        public void NodeThatKeepsFailingIsRetriedPerToleranceThenTheWorkflowErrors()
        {
            CommonDevice device = PlugDevice(out SimulatedDevice simulated);
            // The device is unplugged before the workflow is built, so every command write fails.
            simulated.Unplug();
            Workflow workflow = TwoCommands(device, WorkflowTolerance.High, 0, out WorkflowNode second);
            List<WorkFlowEventArgs> events = Record(workflow);

            // The assertions read the events right after Run returns, with no wait.
            workflow.Run();

            WorkFlowEventArgs last = events.Last();
            Assert.Equal(WorkflowEventType.Errored, last.EventType);
            Assert.Equal("Generic Command Process: Command Write Failed", last.Message.Exception.Message);
            // With WorkflowTolerance.High the failing first node is attempted five times before
            // the workflow gives up, and the Errored event reports that final attempt number.
            Assert.Equal(5, last.Message.CurrentAttempt);
            // An error in the first node ends the run: the second node raises nothing and no
            // Finished follows.
            Assert.DoesNotContain(events, e => e.Node == second || e.EventType == WorkflowEventType.Finished);
        }

        [Fact]
        public void CancelledWorkflowStopsWithoutFinished()
        {
            CommonDevice device = PlugDevice(out SimulatedDevice simulated);
            try
            {
                // The 300 ms pause after the first node's read gives the cancellation time to take
                // effect before the second node could begin.
                Workflow workflow = TwoCommands(device, WorkflowTolerance.None, 300, out WorkflowNode second);
                List<WorkFlowEventArgs> events = Record(workflow);
                // Cancels from inside the first Progress event, while the first node is still
                // running.
                workflow.WorkflowChanged += (s, e) => { if (e.EventType == WorkflowEventType.Progress) workflow.Cancel(); };

                workflow.Run();
                // Sleeping 500 ms, longer than the 300 ms pause, means a second node that still
                // started would have raised events before the checks.
                Thread.Sleep(500);

                Assert.True(workflow.IsCancelled);
                Assert.DoesNotContain(events, e => e.Node == second || e.EventType == WorkflowEventType.Finished);
            }
            finally
            {
                simulated.Unplug();
            }
        }

        [Fact]
        public void WorkflowDeviceManagerHandsALockedDeviceToTheNextWaiter()
        {
            CommonDevice device = PlugDevice(out SimulatedDevice simulated);
            // The simulated device is removed at once, since the checks below only use the
            // manager's lock bookkeeping.
            simulated.Unplug();
            // A fresh manager, not DefaultManager's, keeps this lock state local to the test.
            var manager = new WorkflowDeviceManager();
            var granted = new List<string>();

            Assert.True(manager.ObtainDeviceLock(device));
            // The lock is exclusive: a second synchronous request on the same device fails while
            // the lock is held.
            Assert.False(manager.ObtainDeviceLock(device));
            // Async requests on a held device queue up in call order, and neither callback runs
            // yet.
            manager.AsyncObtainDeviceLock(device, ok => granted.Add("first"), Guid.NewGuid());
            Guid secondRequest = Guid.NewGuid();
            // The id kept here is what CancelLock later uses to withdraw this queued request.
            manager.AsyncObtainDeviceLock(device, ok => granted.Add("second"), secondRequest);
            Assert.Empty(granted);

            // Unlocking hands the lock straight to the oldest waiter and runs its callback before
            // UnlockDevice returns, so the lock stays held.
            manager.UnlockDevice(device);
            Assert.Equal(new[] { "first" }, granted);
            Assert.False(manager.ObtainDeviceLock(device));

            // Withdrawing the second request empties the queue, so the next unlock frees the
            // device instead of granting it, and "second" is never added.
            manager.CancelLock(device, secondRequest);
            manager.UnlockDevice(device);
            Assert.Equal(new[] { "first" }, granted);
            Assert.True(manager.ObtainDeviceLock(device));

            // A grant on another device leaves the first holder's request cancellable.
            manager.UnlockDevice(device);
            var other = new CommonDevice(CommonDeviceAdapterFactory.CreateAdapter(CommonDeviceAdapterIds.Elite800_Tx, false));
            Guid holder = Guid.NewGuid();
            // The device is free here, so this request is granted to holder.
            manager.AsyncObtainDeviceLock(device, ok => { }, holder);
            manager.AsyncObtainDeviceLock(other, ok => { }, Guid.NewGuid());
            // Cancelling by the holder's id releases the granted lock, as the successful
            // ObtainDeviceLock that follows shows.
            manager.CancelLock(device, holder);
            Assert.True(manager.ObtainDeviceLock(device));
        }

        private class PatchedElite820Rx : Elite820Rx
        {
            public PatchedElite820Rx()
            {
                // Installs two EEPROM patch adapters in the inherited field so that
                // SetPublicAssetsByVersion has more than one to pick from.
                eePromPatches = new IApiEEPromPatchAdapter[] { new Stealth500TxEEPromPatch(), new Elite820RxEEPromPatch() };
            }
        }

        [Fact]
        public void PublicAssetsFollowTheNewestPatchAtOrBelowTheFirmwareVersion()
        {
            var adapter = new PatchedElite820Rx();
            // Each call overwrites the adapter's public assets for the given version and returns
            // the Preset group's meta address offset, so the four checks below run in sequence on
            // one adapter.
            ushort MetaOffset(int major, int minor, int release)
            {
                adapter.SetPublicAssetsByVersion(new VersionInfo { MajorVersion = major, MinorVersion = minor, ReleaseVersion = release });
                return adapter.PublicAssets.First(g => g.AssetType == DeviceAssetType.Preset).MetaAddressOffset;
            }

            Assert.Equal(0x1040, MetaOffset(1, 9, 9));   // below both patches: original layout
            Assert.Equal(0x1040, MetaOffset(2, 0, 2));   // only the 2.0.1 patch (layout unchanged) applies
            Assert.Equal(0x1080, MetaOffset(2, 0, 3));   // the 2.0.3 patch from its own version on
            Assert.Equal(0x1080, MetaOffset(2, 0, 10));  // newest of both, 10 > 3 numerically
        }
        [Fact]
        public void LicenseKeysSelectTheirDeviceLists()
        {
            // The cast of GetValues gives every adapter id in declaration order, which the
            // in-order sequence comparisons below rely on.
            var all = (CommonDeviceAdapterIds[])Enum.GetValues(typeof(CommonDeviceAdapterIds));
            var excluded = new[] { CommonDeviceAdapterIds.Hypersound1000_Tx, CommonDeviceAdapterIds.GlockATx, CommonDeviceAdapterIds.PMDT, CommonDeviceAdapterIds.SquirtGun };

            License consumer = LicenseManager.GetLicenseByKey("CSR");
            Assert.Equal(LicenseLevel.Consumer, consumer.Level);
            // The consumer key allows every id except the four excluded ones, kept in enum order.
            Assert.Equal(all.Except(excluded), consumer.AllowedDevices);
            // The lower-case key resolves to the same device list as "CSR".
            Assert.Equal(consumer.AllowedDevices, LicenseManager.GetLicenseByKey("csr").AllowedDevices);

            // The "TB" key allows every adapter id.
            Assert.Equal(all, LicenseManager.GetLicenseByKey("TB").AllowedDevices);
            License fcon = LicenseManager.GetLicenseByKey("FCON");
            Assert.Equal(LicenseLevel.Manufacturer, fcon.Level);
            // The manufacturer key allows exactly these two ids, in this order.
            Assert.Equal(new[] { CommonDeviceAdapterIds.Raptor, CommonDeviceAdapterIds.Raptor_Tx }, fcon.AllowedDevices);
        }

        [Fact]
        public void HexFileParsesRecordsPacksPic18RowsAndRejectsABadChecksum()
        {
            // Intel HEX text with four records: an extended linear address record setting the
            // upper address to 1, a four-byte data record at offset 0, a two-byte data record at
            // offset 8 and the end-of-file record. The last byte of each record is its checksum.
            var hex = new HexFile(Encoding.ASCII.GetBytes(":020000040001F9\r\n:04000000DEADBEEFC4\r\n:02000800CAFE2E\r\n:00000001FF\r\n"));

            Assert.Equal(4, hex.hexRecordList.Count);
            // The extended address is kept on its record, and the later data records sit at
            // 0x10000 plus their own offset.
            Assert.Equal(1u, hex.hexRecordList[0].extendedLinearAddress);
            Assert.Equal(new byte[] { 0xDE, 0xAD, 0xBE, 0xEF }, hex.hexRecordList[1].data);
            Assert.Equal(HexRecord.HexRecordType.endOfFileRecord, hex.hexRecordList[3].recordType);

            // One 58-byte row: the gap up to 0x10008 and the tail are filled with 0xFF.
            byte[] row = Assert.Single(hex.FlashDataArrayForPIC18());
            var expected = Enumerable.Repeat((byte)0xFF, 58).ToArray();
            new byte[] { 0xDE, 0xAD, 0xBE, 0xEF }.CopyTo(expected, 0);
            // Offset 0x0008 under upper address 1 gives 0x10008, which is byte 8 of the row; bytes
            // 4 to 7 between the two records stay 0xFF.
            new byte[] { 0xCA, 0xFE }.CopyTo(expected, 8);
            Assert.Equal(expected, row);

            // The same data record with its checksum byte changed from C4 to C5 must be rejected
            // while the HexFile is being built.
            var ex = Assert.Throws<Exception>(() => new HexFile(Encoding.ASCII.GetBytes(":04000000DEADBEEFC5\n")));
            Assert.Contains("checksum", ex.Message);
        }
    }
}
