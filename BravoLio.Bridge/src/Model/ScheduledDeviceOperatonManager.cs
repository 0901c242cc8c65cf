using System;
using System.Collections.Generic;
using System.Threading;
using Common;
using Common.Workflow;
using EliteUSB;
namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// Schedules operations to be dispatched to devices
    /// on a particular interval.
    /// </summary>
    public class ScheduledDeviceOperatonManager : IDisposable
    {
        /// <summary>
        /// This shared instance is created eagerly when the type first loads.
        /// </summary>
        protected static readonly ScheduledDeviceOperatonManager oDefaultManager = new ScheduledDeviceOperatonManager();

        /// <summary>
        /// Gets the default manager.
        /// </summary>
        /// <value>The default manager.</value>
        public static ScheduledDeviceOperatonManager DefaultManager
        {
            get
            {
                return oDefaultManager;
            }
        }

        /// <summary>
        /// This maps vendor id to product id to that device's chain. Each product keeps one chain,
        /// however many operations it has.
        /// </summary>
        protected Dictionary<int, Dictionary<int, ScheduledDeviceOperationChain>> opChainMap;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="T:BravoLio.Bridge.Model.ScheduledDeviceOperatonManager"/> class.
        /// </summary>
        public ScheduledDeviceOperatonManager()
        {
            opChainMap = new Dictionary<int, Dictionary<int, ScheduledDeviceOperationChain>>();
        }

        /// <summary>
        /// Adds the scheduled operation.
        /// </summary>
        /// <param name="vendorId">Vendor identifier.</param>
        /// <param name="productId">Product identifier.</param>
        /// <param name="operation">Operation.</param>
        /// <param name="intervalInSeconds">Interval in seconds.</param>
        /// <param name="data">Data.</param>
        public void AddScheduledOperation(int vendorId, int productId, Action<CommonDevice, object> operation, int intervalInSeconds, object data = null)
        {
            Dictionary<int, ScheduledDeviceOperationChain> productChains;
            ScheduledDeviceOperationChain deviceOpChain = null;
            // Both dictionaries are changed under the outer lock, as Remove changes them.
            lock (opChainMap)
            {
                if (!opChainMap.TryGetValue(vendorId, out productChains))
                {
                    productChains = new Dictionary<int, ScheduledDeviceOperationChain>();
                    opChainMap.Add(vendorId, productChains);
                }
                if (!productChains.TryGetValue(productId, out deviceOpChain))
                {

                    deviceOpChain = new ScheduledDeviceOperationChain(vendorId, productId);
                    productChains.Add(productId, deviceOpChain);
                }
            }

            // A new operation on an existing chain makes AddOperation call Start again, and that
            // resets elapsed time for every operation in the chain.
            if (deviceOpChain != null)
            {
                deviceOpChain.AddOperation(operation, intervalInSeconds, data);
            }
        }

        /// <summary>
        /// Removes the scheduled operations.
        /// </summary>
        /// <param name="vendorId">Vendor identifier.</param>
        /// <param name="productId">Product identifier.</param>
        public void RemoveScheduledOperations(int vendorId, int productId)
        {
            ScheduledDeviceOperationChain deviceOpChain = null;
            Dictionary<int, ScheduledDeviceOperationChain> productChains = null;
            lock (opChainMap)
            {
                if (opChainMap.TryGetValue(vendorId, out productChains))
                {
                    if (productChains.TryGetValue(productId, out deviceOpChain))
                    {
                        // Removing the last product also removes the vendor entry, so no empty
                        // inner maps are left behind.
                        productChains.Remove(productId);

                        if (productChains.Count == 0)
                        {
                            opChainMap.Remove(vendorId);
                        }
                    }
                }
            }
            // The chain is disposed outside the map lock, so stopping its timer cannot block other
            // lookups.
            if (deviceOpChain != null)
            {
                deviceOpChain.Dispose();
            }
        }

        /// <summary>
        /// Starts the scheduled operations.
        /// </summary>
        /// <param name="vendorId">Vendor identifier.</param>
        /// <param name="productId">Product identifier.</param>
        public void StartScheduledOperations(int vendorId, int productId)
        {
            ScheduledDeviceOperationChain deviceOpChain = null;
            Dictionary<int, ScheduledDeviceOperationChain> productChains = null;
            lock (opChainMap)
            {
                if (opChainMap.TryGetValue(vendorId, out productChains)) 
                {
                    productChains.TryGetValue(productId, out deviceOpChain); 
                }
            }

            if (deviceOpChain != null)
            {
                // An unknown vendor or product id does nothing and raises no error.
                deviceOpChain.Start();
            }
        }

        /// <summary>
        /// Stops the scheduled operations.
        /// </summary>
        /// <param name="vendorId">Vendor identifier.</param>
        /// <param name="productId">Product identifier.</param>
        public void StopScheduledOperations(int vendorId, int productId)
        {
            ScheduledDeviceOperationChain deviceOpChain = null;
            Dictionary<int, ScheduledDeviceOperationChain> productChains = null;
            lock (opChainMap)
            {
                if (opChainMap.TryGetValue(vendorId, out productChains))
                {
                    productChains.TryGetValue(productId, out deviceOpChain);
                }
            }

            if (deviceOpChain != null)
            {
                deviceOpChain.Stop();
            }
        }

        /// <summary>
        /// Releases all resource used by the
        /// <see cref="T:BravoLio.Bridge.Model.ScheduledDeviceOperatonManager"/> object.
        /// </summary>
        /// <remarks>Call <see cref="Dispose"/> when you are finished using the
        /// <see cref="T:BravoLio.Bridge.Model.ScheduledDeviceOperatonManager"/>. The <see cref="Dispose"/> method leaves the
        /// <see cref="T:BravoLio.Bridge.Model.ScheduledDeviceOperatonManager"/> in an unusable state. After calling
        /// <see cref="Dispose"/>, you must release all references to the
        /// <see cref="T:BravoLio.Bridge.Model.ScheduledDeviceOperatonManager"/> so the garbage collector can reclaim the memory
        /// that the <see cref="T:BravoLio.Bridge.Model.ScheduledDeviceOperatonManager"/> was occupying.</remarks>
        public void Dispose()
        {
            // Chains are gathered under the lock and disposed after it is released. The map is
            // empty when this method returns.
            LinkedList<ScheduledDeviceOperationChain> chains = new LinkedList<ScheduledDeviceOperationChain>();
            lock(opChainMap)
            {
                foreach(var productChains in opChainMap.Values)
                {
                    foreach (var chain in productChains.Values)
                    {
                        chains.AddLast(chain);
                    }
                }
                opChainMap.Clear();
            }

            foreach (var chain in chains)
            {
                chain.Dispose();
            }
        }

        /// <summary>
        /// Scheduled device operation.
        /// </summary>
        protected class ScheduledDeviceOperation
        {
            public object Data { get; set; }
            public Action<CommonDevice, object> Operation { get; set; }
            public int IntervalInMillis { get; set; }
            /// <summary>
            /// Time accumulated since the last run, counted in ticks of 1000 ms.
            /// </summary>
            public int CurrentElapsedMillis { get; set; }

            public ScheduledDeviceOperation(Action<CommonDevice, object> operation, int intervalInMillis, object data = null)
            {
                Operation = operation;
                IntervalInMillis = intervalInMillis;
                Data = data;
                CurrentElapsedMillis = 0;
            }
        }

        /// <summary>
        /// Scheduled device operation chain.
        /// </summary>
        protected class ScheduledDeviceOperationChain : IDisposable
        {

            /// <summary>
            /// The interval timer millis.
            /// 
            /// Unlikely that we would ever want to schedule more than a second worth
            /// of communication.
            /// </summary>
            public const int INTERVAL_TIMER_MILLIS = 1000;
            protected SynchronousState syncState;

            public int VendorId { get; set; }
            public int ProductId { get; set; }


            public ScheduledDeviceOperationChain(int vendorId, int productId)
            {
                VendorId = vendorId;
                ProductId = productId;
                // The callback passed here is not stored by SynchronousState. The timer gets its
                // callback in Start.
                syncState = new SynchronousState(OnTimerElapsed);
            }

            /// <summary>
            /// This is a one-shot timer callback. It runs due operations and then re-arms the timer
            /// only while the chain is active.
            /// </summary>
            protected void OnTimerElapsed(object state)
            {
                lock(syncState)
                {
                    // When the chain was stopped but a worker is still set, this callback disposes
                    // the worker and ends without re-arming.
                    if (!syncState.IsActive && syncState.Worker != null)
                    {
                        syncState.Worker.Dispose();
                        syncState.Worker = null;
                        return;
                    }
                }

                var deviceManager = DeviceManager.DefaultManager;
                var workflowManager = WorkflowManager.DefaultManager;
                if (deviceManager != null && workflowManager != null)
                {
                    var device = deviceManager.GetDeviceByUniqueKey(VendorId, ProductId) as CommonDevice;
                    if (device != null)
                    {
                        // All operations are skipped for this tick unless the device lock is
                        // obtained. Skipped ticks do not count toward any interval.
                        if (syncState.IsActive && device.IsConnected && workflowManager.CommunicationManager.ObtainDeviceLock(device))
                        {
                            try
                            {
                                //Don't lock the entire duration of the iteration.  If this was
                                //done we would be stalling the entire dispatcher.                           
                                var opList = CloneExecutionPipeline();
                                if (opList != null)
                                {
                                    foreach (var op in opList)
                                    {
                                        if (syncState.IsActive && device.IsConnected)
                                        {
                                            // Each operation gains one tick, whether or not it runs.
                                            // With an interval of 3000 it runs on the third tick and
                                            // then resets to 0.
                                            op.CurrentElapsedMillis += INTERVAL_TIMER_MILLIS;
                                            if (op.CurrentElapsedMillis >= op.IntervalInMillis)
                                            {
                                                op.Operation(device, op.Data);
                                                op.CurrentElapsedMillis = 0;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // An operation that throws ends this tick; the timer is still re-armed.
                                Logger.LogException(ex);
                            }
                            finally
                            {
                                // The device is always unlocked, even when an operation throws.
                                workflowManager.CommunicationManager.UnlockDevice(device);
                            }
                        }
                    }
                }

                //This is the essential "worker loop".  As timers can be re-registered.
                //as long as we are still "active" we will keep iterating on this loop.
                //This a better option then registering/unregistering timers as rapidly
                //and insuring access is properly synchronized.
                Timer timerWorker = null;
                lock (syncState)
                {
                    if (syncState.IsActive)
                    {
                           timerWorker = syncState.Worker;
                    }
                    if (timerWorker != null)
                    {
                        // The timer is re-armed as one-shot (period -1), so callbacks never overlap.
                        // The next tick starts after this one finishes.
                        timerWorker.Change(INTERVAL_TIMER_MILLIS, -1);
                    }
                }
            }
            /// <summary>
            /// Operations are copied under the lock so they can run without holding it. The copied
            /// objects are shared, so elapsed counters still update the real operations.
            /// </summary>
            protected LinkedList<ScheduledDeviceOperation> CloneExecutionPipeline()
            {
                var result = new LinkedList<ScheduledDeviceOperation>();
                lock (syncState)
                {
                    foreach (var op in syncState.OperationChain)
                    {
                        result.AddLast(op);
                    }
                }

                return result;
            }
            public ScheduledDeviceOperation AddOperation(Action<CommonDevice, object> operation, int intervalInSeconds, object data = null)
            {
                // Seconds become milliseconds here, so 2 gives 2000. An interval of 0 or less runs
                // on every tick.
                ScheduledDeviceOperation deviceOp = new ScheduledDeviceOperation(operation, (intervalInSeconds * INTERVAL_TIMER_MILLIS), data);
                lock (syncState)
                {
                    syncState.OperationChain.AddLast(deviceOp);
                }
                Start();
                return deviceOp;
            }

            /// <summary>
            /// When the chain becomes empty it is stopped. Adding an operation again starts it
            /// again.
            /// </summary>
            public void RemoveOperation(ScheduledDeviceOperation operation)
            {
                var chainIsEmpty = false;
                lock (syncState)
                {
                    syncState.OperationChain.Remove(operation);
                    chainIsEmpty = syncState.OperationChain.Count == 0;
                }

                if(chainIsEmpty)
                {
                    Stop();
                }
            }

            public void ClearOperations()
            {
                lock (syncState)
                {
                    syncState.OperationChain.Clear();
                }
                Stop();
            }

            /// <summary>
            /// The chain activates only if the device is known, connected and has at least one
            /// operation. Otherwise nothing changes.
            /// </summary>
            public void Start()
            {
                //Only want to activate if ownerManager is still active
                //because this is async call and manager can be disposed
                //simultaneously
                var deviceManager = DeviceManager.DefaultManager;
                CommonDevice device = null;
                if (deviceManager != null)
                {
                    device = deviceManager.GetDeviceByUniqueKey(VendorId, ProductId) as CommonDevice;
                }
                Timer myWorker = null;
                if (device != null)
                {
                    lock (syncState)
                    {
                        if (syncState.OperationChain.Count > 0 && device.IsConnected)
                        {
                            syncState.IsActive = true;
                            // Only a newly created timer is armed here. An existing worker keeps
                            // its current schedule.
                            if (syncState.Worker == null)
                            {
                                syncState.Worker = new Timer(OnTimerElapsed);
                                myWorker = syncState.Worker;
                            }

                            //Re-sets any of the accumulated time in all of the operations
                            foreach(var op in syncState.OperationChain)
                            {
                                op.CurrentElapsedMillis = 0;
                            }
                        }
                    }
                }

                // The timer is armed outside the lock so that its first callback cannot contend
                // with this method.
                if(myWorker != null)
                {
                    myWorker.Change(INTERVAL_TIMER_MILLIS, -1);
                }
            }

            public void Stop()
            {
                lock (syncState)
                {
                    if (syncState.Worker != null)
                    {
                        // Change(-1, -1) cancels any pending tick before the timer is disposed.
                        syncState.Worker.Change(-1, -1);
                        syncState.Worker.Dispose();
                        syncState.Worker = null;
                    }

                    syncState.IsActive = false;
                }
            }

            /// <summary>
            /// The chain stops before it is cleared, so no tick runs against an emptied list after
            /// disposal.
            /// </summary>
            public void Dispose()
            {
                Stop();
                lock (syncState)
                {
                    syncState.OperationChain.Clear();
                }
            }

            protected class SynchronousState
            {
                public LinkedList<ScheduledDeviceOperation> OperationChain { get; set; }
                public bool IsActive { get; set; }
                public Timer Worker { get; set; }

                public SynchronousState(TimerCallback timerCallback)
                {
                    IsActive = false;
                    OperationChain = new LinkedList<ScheduledDeviceOperation>();
                }
            }
        }
    }
}
