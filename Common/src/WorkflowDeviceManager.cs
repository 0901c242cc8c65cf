/*
 * Grants exclusive locks on devices, keyed by application id, to both polling and callback-based
 * callers. All state lives in one SynchronousState: the set of locked ids, a FIFO queue of waiting
 * requests per id, and the request id that holds each lock. Every method locks the LockedDevices
 * set before touching any of these. UnlockDevice and CancelLock pass the lock straight to the
 * first queued request, and ChangeDeviceLock moves a ViperX lock to a device's new id. Callbacks
 * run outside the lock, on the thread that grants or releases it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public class WorkflowDeviceManager
    {
        /// <summary>
        /// Pause before each retry in ObtainDeviceLock, so three tries wait at most 200 ms in
        /// total.
        /// </summary>
        protected const Int16 SYNC_WAIT_IN_MILLIS = 100;

        /// <summary>
        /// This field is public, so outside code can reach the collections; any such access should
        /// lock LockedDevices as the methods here do.
        /// </summary>
        public SynchronousState syncState;

        public WorkflowDeviceManager()
        {
            syncState = new SynchronousState();
        }


        /// <summary>
        /// Polls rather than queuing. It sleeps before every try after the first, so numTriesMax 1
        /// checks once and 0 or less returns false without checking. A queued request keeps its id
        /// locked until the lock is handed over, so this method never overtakes a waiter.
        /// </summary>
        public bool ObtainDeviceLock(CommonDevice device, int numTriesMax = 1)
        {
            bool gotLock = false;
            int counter = 0;
            while (counter < numTriesMax && !gotLock)
            {
                if (counter > 0)
                {
                    // Wait for the threads using the device to perform their tasks.
                    System.Threading.Thread.Sleep(SYNC_WAIT_IN_MILLIS);
                }

                lock (syncState.LockedDevices)
                {
                    if (!syncState.LockedDevices.Contains(device.PropertyContainer.ApplicationId))
                    {
                        gotLock = true;

                        // A synchronous lock has no request that can be cancelled
                        syncState.CancelToken[device.PropertyContainer.ApplicationId] = Guid.Empty;
                        syncState.LockedDevices.Add(device.PropertyContainer.ApplicationId);
                    }
                }

                if (!gotLock)
                {
                    counter++;
                }
            }
            return gotLock;
        }

        /// <summary>
        /// When the id is free, the lock is taken and onLockObtained(true) runs on the calling
        /// thread before this method returns. Otherwise the request joins the end of the queue, and
        /// its callback later runs on the thread that calls UnlockDevice or CancelLock. The
        /// callback is only ever passed true.
        /// </summary>
        public void AsyncObtainDeviceLock(CommonDevice device, Action<bool> onLockObtained, Guid requestId)
        {
            Pair<Action<bool>, Guid> lockRequest = null;

            lock (syncState.LockedDevices)
            {
                if (syncState.LockedDevices.Contains(device.PropertyContainer.ApplicationId))
                {
                    LinkedList<Pair<Action<bool>, Guid>> waitingForLockList = null;
                    if (!syncState.WaitingForLock.TryGetValue(device.PropertyContainer.ApplicationId, out waitingForLockList))
                    {
                        waitingForLockList = new LinkedList<Pair<Action<bool>, Guid>>();
                        syncState.WaitingForLock.Add(device.PropertyContainer.ApplicationId, waitingForLockList);
                    }

                    waitingForLockList.AddLast(new Pair<Action<bool>,Guid>(onLockObtained, requestId));
                }
                else
                {
                    syncState.LockedDevices.Add(device.PropertyContainer.ApplicationId);
                    lockRequest = new Pair<Action<bool>, Guid>(onLockObtained, requestId);

                    syncState.CancelToken[device.PropertyContainer.ApplicationId] = lockRequest.Value2;
                }
            }

            if (lockRequest != null)
                lockRequest.Value1(true);
        }

        /// <summary>
        /// If requestId holds the lock, the lock is released or passed to the next waiter.
        /// Otherwise the first queued request with that id is dropped. An id that matches neither
        /// case is ignored.
        /// </summary>
        public void CancelLock(CommonDevice device, Guid requestId)
        {
            bool didCancel = false;
            Guid holder;
            // This locks LockedDevices, as the other methods do, so it excludes them.
            lock (syncState.LockedDevices)
            { 
                if(syncState.CancelToken.TryGetValue(device.PropertyContainer.ApplicationId, out holder) && holder == requestId)
                {
                    didCancel = true;
                }
                else
                {
                    // Remove request from waiting for lock.
                    
                    LinkedList<Pair<Action<bool>, Guid>> waitingForLock = null;
                    if(syncState.WaitingForLock.TryGetValue(device.PropertyContainer.ApplicationId, out waitingForLock))
                    {
                        Pair<Action<bool>,Guid> removeKvp = null;
                        foreach(Pair<Action<bool>,Guid> kvp in waitingForLock)
                        {
                            if (kvp.Value2 == requestId)
                            {
                                removeKvp = kvp;
                                break;
                            }
                        }
                        if (removeKvp != null)
                        {
                            waitingForLock.Remove(removeKvp);
                        }
                    }
                }
            }

            // Called after the lock is released, so that the next waiter's callback never runs
            // while this method still holds it.
            if(didCancel)
            {
                UnlockDevice(device);
            }
        }

        // Does nothing if the device is locked
        public bool ChangeDeviceLock(CommonDevice device)
        {
            // Returns true only when the device's current id is free, the device is a ViperX and
            // nothing waits on the ViperX id. In that case the lock moves from the ViperX id to
            // the current id. Every other case changes nothing.
            LinkedList<Pair<Action<bool>,Guid>> waitingForLock;
            lock(syncState.LockedDevices)
            {
                if (!syncState.LockedDevices.Contains(device.PropertyContainer.ApplicationId))
                {
                    if (device.PropertyContainer is ApiDevices.TwoPointFive.ViperX) //if the device is a ViperX
                    {
                        // No locks outstanding.
                        if (!syncState.WaitingForLock.TryGetValue((int)DeviceApplicationIds.ViperX, out waitingForLock)
                            || waitingForLock.Count == 0)
                        {
                            // Unlock all old devices
                            syncState.LockedDevices.Remove((int)DeviceApplicationIds.ViperX);

                            syncState.LockedDevices.Add(device.PropertyContainer.ApplicationId);

                            // The request that held the old id stays the one that may cancel.
                            Guid holder;
                            if (syncState.CancelToken.TryGetValue((int)DeviceApplicationIds.ViperX, out holder))
                            {
                                syncState.CancelToken.Remove((int)DeviceApplicationIds.ViperX);
                                // Carrying the holder over means a later CancelLock with the same
                                // request id still releases the lock under its new id.
                                syncState.CancelToken[device.PropertyContainer.ApplicationId] = holder;
                            }
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public void UnlockDevice(CommonDevice device)
        {
            UnlockDevice(device.PropertyContainer.ApplicationId);
        }

        /// <summary>
        /// Unlocks by the application id the device was locked under, which a reset can change.
        /// </summary>
        public void UnlockDevice(int applicationId)
        {
            Pair<Action<bool>,Guid> lockRequest = null;
            LinkedList<Pair<Action<bool>, Guid>> waitingForLockList;
            lock (syncState.LockedDevices)
            {
                // With waiters, the id stays in LockedDevices and only the holder changes, so no
                // other caller can slip in between. Example: A holds the lock and B, then C,
                // queue. The first unlock grants B, the next grants C, and a third frees the id.
                if (syncState.WaitingForLock.TryGetValue(applicationId, out waitingForLockList)
                    && waitingForLockList.Count > 0)
                {
                    lockRequest = waitingForLockList.First.Value;
                    waitingForLockList.RemoveFirst();
                    syncState.CancelToken[applicationId] = lockRequest.Value2;
                }
                else
                {
                    // Removing an id that was never locked does nothing. A queue emptied by
                    // earlier grants stays in WaitingForLock and counts as no waiters.
                    syncState.CancelToken.Remove(applicationId);
                    syncState.LockedDevices.Remove(applicationId);
                }
            }

            if (lockRequest != null)
                lockRequest.Value1(true);
        }

        /// <summary>
        /// CancelToken holds, per application id, the request id that holds the device's lock, so
        /// a grant on one device does not replace the cancellable request of another.
        /// </summary>
        public class SynchronousState
        {
            // Devices locked are determined by their appid
            public HashSet<int> LockedDevices { get; set; }

            // Keeps track of requests waiting for locks
            public Dictionary<int, LinkedList<Pair<Action<bool>, Guid>>> WaitingForLock { get; set; }

            // The requestid that may get cancelled, per appid
            public Dictionary<int, Guid> CancelToken { get; set; }

            public SynchronousState()
            {
                LockedDevices = new HashSet<int>();
                WaitingForLock = new Dictionary<int, LinkedList<Pair<Action<bool>, Guid>>>();
                CancelToken = new Dictionary<int, Guid>();
            }
        }
    }
}
