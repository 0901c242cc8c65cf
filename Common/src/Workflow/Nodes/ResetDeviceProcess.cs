using System;
using System.Collections.Generic;
using EliteUSB;
using Microsoft.Win32.SafeHandles;
using System.Threading.Tasks;

namespace Common.Workflow.Nodes
{
    /// <summary>
    /// Resets a device into the application or the bootloader and waits for the expected product id
    /// to reattach before finishing.
    /// </summary>
    public class ResetDeviceProcess : DeviceTolerantMessagingNode
    {
        //Use a static to manage our list of resetting devices so that if we unplug a device and it is gone 
        //and creates a new one, we still know not to autoinstall the OS
        private static HashSet<int> resettingApplicationIds;

        public enum ResetOperation
        {
            Reset,
            ResetToBootloader,
            ResetToApplication,
            ViperXPCRestore,
            PrepareForFlash = ResetToBootloader,
            FinalizeFlash = ResetToApplication
        }

        private const ushort RESET_WAIT_INTERVAL_SECONDS = 1;


        static ResetDeviceProcess()
        {
            resettingApplicationIds = new HashSet<int>();
        }

        protected static void AddResettingApplicationId(int applicationId)
        {
            lock(resettingApplicationIds)
            {
                resettingApplicationIds.Add(applicationId);
            }
        }

        protected static void RemoveResettingApplicationId(int applicationId)
        {
            lock(resettingApplicationIds)
            {
                resettingApplicationIds.Remove(applicationId);
            }
        }

        public static bool IsDeviceBeingReset(int applicationId)
        {
            bool bRetVal = false;

            lock(resettingApplicationIds)
            {
                bRetVal = resettingApplicationIds.Contains(applicationId);
            }

            return bRetVal;
        }

        /// <summary>
        /// Returns the live set without its lock, so callers reading it can race with the add and
        /// remove calls above.
        /// </summary>
        public static HashSet<int> GetResettingDevices()
        {
            return resettingApplicationIds;
        }


        private ushort accruedResetWaitTime;

        private int expectedDeviceId;

        private bool expectedDeviceIdAttached;

        private bool expectedDeviceIdFailedInstall;

        public ResetOperation resetOperation = ResetOperation.Reset;


        public ResetDeviceProcess(CommonDevice _device, WorkflowTolerance tolerance = WorkflowTolerance.None, ResetOperation operation = ResetOperation.Reset)
            : base(_device, tolerance)
        {
            expectedDeviceIdAttached = false;
            expectedDeviceIdFailedInstall = false;

            accruedResetWaitTime = 0;
            resetOperation = operation;
        }

        protected override void OnCancel()
        {
            if(Device != null)
            {
                RemoveResettingApplicationId(Device.PropertyContainer.ApplicationId);
            }
        }

        protected override void OnAttemptStarted()
        {
            StartResetProcess();
        }

        protected override Exception OnValidateStart()
        {
            if(resetOperation == ResetOperation.Reset && Device.PropertyContainer.IsBootloader)
            {
                return new Exception("Cannot reset an application while in boorloader.");
            }

            return null;
        }

        private void StartResetProcess()
        {
            // Third-party devices finish here and return without running the steps below.
            if(Device.PropertyContainer.McuType == McuType.THIRDPARTY)
            {
                //It successfully reset in the context menu, for the wait animation to last a few seconds this process was created
                //so don't return immediately as the process will never end.

                if(IsCancelled)
                {
                    return;
                }

                OnProgress(1);
                OnFinished();
                return;
            }

            // These devices are not expected to reappear after a mode switch, so only a plain
            // reset goes on to wait.
            if(Device.PropertyContainer.SkipsFirmwareUpdate)
            {
                switch(this.resetOperation)
                {
                    case ResetOperation.ResetToBootloader:
                        //Don't expect to see anything after the device is reset, so immediately finish
                        OnProgress(1);
                        OnFinished();
                        return;

                    case ResetOperation.ResetToApplication:
                        //Don't expect to see anything after the device is reset, so immediately finish
                        OnProgress(1);
                        OnFinished();
                        return;

                    default:
                        //A regular reset - issue a reset to the device, but then wait for it to return (because we need to restore the HID parameters)
                        break;
                }
            }

            bool cleanupResetFlag = true;
            bool bResetSucceeded = false;
            bool isProcessFinished = false;
            float progressAccumulator = 0.0f;

            //Don't want to just call EliteUSB's ResetEliteDevice()  - it would be wrong for CNX 32 
            //and highly recommended device transactions are done outside of EliteUSB

            DeviceManager eManager = DeviceManager.DefaultManager;

            //The OnDeviceChanged may not be called for *every* device with all the threads going off,
            //and we need notifications for devices coming in, so subscribe to DeviceConnectionChanged instead.
            eManager.DeviceConnectionChanged += DefaultManager_DeviceConnectionEventHandler;

            // Already being in the target mode counts as success with nothing sent and no
            // resetting flag set.
            while(!IsCancelled && ProgressMessage.CurrentAttempt < ProgressMessage.MaxAttempts)
            {
                if(resetOperation == ResetOperation.ResetToApplication && !Device.PropertyContainer.IsBootloader)
                {
                    cleanupResetFlag = false;
                    bResetSucceeded = true;
                    break;
                }
                else if(resetOperation == ResetOperation.ResetToBootloader && Device.PropertyContainer.IsBootloader)
                {
                    cleanupResetFlag = false;
                    bResetSucceeded = true;
                    break;
                }
                else
                {
                    // The flag is set before the command is sent, because the device disappears as
                    // soon as the command is received.
                    AddResettingApplicationId(Device.PropertyContainer.ApplicationId);

                    if(resetOperation == ResetOperation.ResetToBootloader)
                    {
                        // AVR transmitters and headsets come back under fixed ids; other devices
                        // come back under their BootloaderId.
                        if(McuType.AVR == Device.PropertyContainer.McuType && CommonDeviceClass.Transmitter == Device.PropertyContainer.DeviceClass)
                        {
                            expectedDeviceId = 256;
                        }
                        else if(McuType.AVR == Device.PropertyContainer.McuType && Device.PropertyContainer.DeviceClass == CommonDeviceClass.Headset)
                        {
                            expectedDeviceId = 257;
                        }
                        else
                        {
                            expectedDeviceId = Device.PropertyContainer.BootloaderId;
                        }


                        bResetSucceeded = ResetDeviceToBootloader(Device);
                    }
                    else if(resetOperation == ResetOperation.ResetToApplication)
                    {
                        expectedDeviceId = Device.PropertyContainer.ApplicationId;

                        if(Device.PropertyContainer.McuType == McuType.AVR)
                        {
                            bResetSucceeded = ResetAvr(Device);
                        }
                        else if(Device.PropertyContainer.McuType == McuType.PIC18)
                        {
                            bResetSucceeded = ResetDeviceToApplicationForPic18(Device);
                        }
                        else
                        {
                            bResetSucceeded = ResetDeviceToApplicationForPic32(Device);
                        }
                    }
                    else //full reset, after which we'll stuff the HID parameters again, which must not get wiped out for maintenance sanity checks
                    {
                        expectedDeviceId = Device.PropertyContainer.ApplicationId;

                        if(Device.PropertyContainer.McuType == McuType.CNX)
                        {
                            bResetSucceeded = ResetCNXApplication(Device);
                        }
                        else if(McuType.AVR == Device.PropertyContainer.McuType)
                        {
                            bResetSucceeded = ResetAvr(Device);
                        }
                        else
                        {
                            // The PIC on a ViperXPC is lost during the ISD download, so the AVR
                            // reset back to the app happens later in
                            // DefaultManager_WorkflowChanged, not here.
                            if(Device.PropertyContainer is Common.ApiDevices.TwoPointFive.ViperXPC)
                            {
                                cleanupResetFlag = false;

                                OnProgress(0.33f);

                                // The id removed here is the application id assigned just above.
                                RemoveResettingApplicationId(expectedDeviceId);

                                //this is the one case where we have to use the reboot to bootloader, AVR-half-resets-down-to-bootloader, then we're on
                                //our own having to go back and reset the AVR down to the app, because the PIC is going away in that process, because of
                                //the ISD download.  So we subscribe to one-time workflow change message to come back and do the AVR app reset once the 
                                //install completes.
                                WorkflowManager.DefaultManager.WorkflowChanged += DefaultManager_WorkflowChanged;

                                bResetSucceeded = true;

                                break;
                            }
                            else if(Device.PropertyContainer.McuType == McuType.LIGHTXU)
                            {
                                bResetSucceeded = ResetDeviceToApplicationForLightX(Device);
                            }
                            else
                            {
                                bResetSucceeded = ResetApplication(Device);
                            }
                        }
                    }
                }

                if(bResetSucceeded)
                {
                    break;
                }

                // Attempts are counted only when the reset command fails; a success leaves the
                // loop before reaching this line.
                ++ProgressMessage.CurrentAttempt;
                OnProgress(0);
            }

            if(IsCancelled)
            {
                if(cleanupResetFlag)
                {
                    RemoveResettingApplicationId(Device.PropertyContainer.ApplicationId);
                }

                eManager.DeviceConnectionChanged -= DefaultManager_DeviceConnectionEventHandler;
            }
            else if(!bResetSucceeded)
            {
                //we gave it X retry attempts and it broke again

                if(cleanupResetFlag)
                {
                    RemoveResettingApplicationId(Device.PropertyContainer.ApplicationId);
                }

                eManager.DeviceConnectionChanged -= DefaultManager_DeviceConnectionEventHandler;

                OnErrored(new Exception("Could not reset device using diag/diagex commands."));
            }
            else
            {
                if(cleanupResetFlag)
                {
                    //As soon as the diag command happens, the device goes away, and it is easy to hit reset then unplug
                    //So setting the flag *before* we unplug it
                    progressAccumulator = 0.33f;
                    OnProgress(progressAccumulator);

                    // The wait is rounded to whole seconds, one per loop pass; for example, a
                    // 10000 ms install timeout waits up to 12 seconds.
                    TimeSpan totalMs = TimeSpan.FromMilliseconds(eManager.WaitForInstallTimeoutMillis + 2000);

                    ushort totalSeconds = Convert.ToUInt16(totalMs.TotalSeconds);

                    while(!isProcessFinished && accruedResetWaitTime < totalSeconds)
                    {
                        ++accruedResetWaitTime;

                        System.Threading.Thread.Sleep(TimeSpan.FromSeconds(RESET_WAIT_INTERVAL_SECONDS));

                        if(IsCancelled)
                        {
                            eManager.DeviceConnectionChanged -= DefaultManager_DeviceConnectionEventHandler;

                            return;
                        }

                        bool localFailInstall = false;

                        // Both flags are set by the connection handler on another thread, so they
                        // are read together under the same lock.
                        lock(this)
                        {
                            isProcessFinished = expectedDeviceIdAttached;
                            localFailInstall = expectedDeviceIdFailedInstall;
                        }

                        // A failed driver install ends the wait early and is reported as a timeout
                        // below.
                        if(localFailInstall)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // Paths that did not wait for reattachment report halfway progress and then
                    // finish.
                    progressAccumulator = 0.5f;
                    OnProgress(progressAccumulator);
                }

                eManager.DeviceConnectionChanged -= DefaultManager_DeviceConnectionEventHandler;

                if(cleanupResetFlag)
                {
                    RemoveResettingApplicationId(Device.PropertyContainer.ApplicationId);

                    if(!isProcessFinished)
                    {
                        OnErrored(new Exception("Reset process timed out before device attached to PC."));

                        return;
                    }

                    progressAccumulator = 0.66f;
                    OnProgress(progressAccumulator);
                }

                if(IsCancelled)
                {
                    return;
                }

                OnProgress(1);
                OnFinished();
            }
        }

        protected void DefaultManager_WorkflowChanged(object sender, WorkFlowEventArgs e)
        {
            switch(e.EventType)
            {
                case WorkflowEventType.Finished:

                    //because in this special one-time-use use of this special handler, the ISD download teaches the PIC, and the AVR is half leaning on the PIC to
                    //rely on for its reset, we're now on to send it another diagex back to the app since the PIC is now back again.
                    Task.Delay(200).ContinueWith(t =>
                    {
                        ResetApplication(Device);
                    });

                    // Unsubscribing makes this a one-time handler for the next workflow that
                    // finishes.
                    WorkflowManager.DefaultManager.WorkflowChanged -= DefaultManager_WorkflowChanged;

                    break;

                default:
                    break;
            }
        }

        protected void DefaultManager_DeviceConnectionEventHandler(object sender, DeviceChangedEventArgs args)
        {
            // For these three expected ids, any product id is accepted, so any device that
            // connects ends the wait.
            if(!IsCancelled && args.Device != null && (args.Device.ProductId == expectedDeviceId
                                                        || expectedDeviceId == 8572
                                                        || expectedDeviceId == 8712
                                                        || expectedDeviceId == 8722))
            {
                CommonDevice device = args.Device as CommonDevice;

                if(args.Action == DeviceChangedAction.Connected)
                {
                    lock(this)
                    {
                        //we need these copies in the locale context for the time this is in play >:-/
                        if(device != null && device.PropertyContainer.IsBootloader && McuType.AVR == Device.PropertyContainer.McuType)
                        {
                            device.PropertyContainer.ApplicationIdInHighFlash = Device.PropertyContainer.ApplicationId;
                        }

                        expectedDeviceIdAttached = true;
                    }
                }
                else if(args.Action == DeviceChangedAction.FailedInstall)
                {
                    lock(this)
                    {
                        expectedDeviceIdFailedInstall = true;
                    }
                }

                // The workflow context follows the newly attached device object, because the old
                // one no longer refers to a live device.
                if(this.Context != null && device != null)
                {
                    Context.Device = device;
                }
            }
            else if(args.Action == DeviceChangedAction.Disconnected && args.Device.ProductId == 8572)
            {
                RemoveResettingApplicationId(args.Device.ProductId);

                AddResettingApplicationId((int)DeviceApplicationIds.ViperX);
            }
        }

        protected static bool ResetDeviceToBootloader(CommonDevice device)
        {
            byte[] message = new byte[64];

            if(McuType.AVR == device.PropertyContainer.McuType)
            {
                message = DiagHelper.avrApplicationchangeToBootloader();

                if(!device.WriteBytes(message))
                {
                    // Write failures are ignored here, since the AVR can drop off the bus before
                    // the write finishes.
                    Logger.LogError("ResetDeviceToBootloader device.WriteBytes() returned fail, but assuming OK");
                }

                return true;

                //oddly the outcome from when this avr w/ no bootloader gets the cmd fails the write when the device goes AWOL for about 3 seconds because 
                //the device disappears before it asks for the response read and we fail WriteBytes- but not all the time, since it disappears 1/2 sec faster
                //than it did with the old Win7 driver.  so i might have to accept a fail reply on this
                //in any case, if nothing else this should solve the problem of our reset always failing because we're testing db reset against a device that
                //doesn't give a correct reply.

            }
            else
            {
                message = DiagHelper.changeToBootloader();

                return device.WriteBytes(message);
            }
        }

        protected static bool ResetDeviceToApplicationForPic18(CommonDevice device)
        {
            byte[] message = new byte[64];
            message = DiagHelper.bootloaderPIC18ResetDevice();

            return device.WriteBytes(message);
        }

        protected static bool ResetDeviceToApplicationForPic32(CommonDevice device)
        {
            byte[] message = new byte[64];

            message = DiagHelper.bootloaderPIC32JumpToApp();

            if(!device.WriteBytes(message))
                return false;

            return true;
        }

        protected static bool ResetDeviceToApplicationForLightX(CommonDevice device)
        {
            byte[] message = new byte[64];
            byte[] reply = new byte[64];

            message = DiagHelper.DiagexResetCommand(device.PropertyContainer.CommandDestination, device.PropertyContainer.CommandSource);
            if(!device.WriteReadVerifyForLightXU(message, ref reply))
                return false;
            else {
                // The reset counts as successful only when byte 3 of the verified reply equals 2.
                if(reply[3] == 2) {
                    return true;
                } else
                    return false;
            }

        }

        protected static bool ResetApplication(CommonDevice device)
        {
            byte[] message = new byte[64];

            message = DiagHelper.resetApplication();

            if(!device.WriteBytes(message))
            {
                Logger.LogError("ResetApplication failed for device.WriteBytes()");

                return false;
            }
            else
            {
                return true;
            }
        }

        protected static bool ResetAvr(CommonDevice device)
        {
            byte[] message = new byte[64];

            message = DiagHelper.avrReset();

            // As with the bootloader switch, AVR write failures are logged and still reported as
            // success.
            if(!device.WriteBytes(message))
            {
                Logger.LogError("ResetApplication device.WriteBytes() returned fail, but assuming OK");
            }

            return true;
        }

        protected static bool ResetCNXApplication(CommonDevice device)
        {
            byte[] message = new byte[64];

            message = CNXHelper.cnxAvrBridgeCommand(CNXHelper.CnxAvrBridgeCommandType.Reset, null);

            if(!device.WriteBytes(message))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
