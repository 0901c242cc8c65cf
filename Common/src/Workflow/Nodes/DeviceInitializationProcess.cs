using System;
using System.Threading;
using Common.Workflow;

namespace Common.Workflow.Nodes
{
    /// <summary>
    /// A process node that attempts to perform generic device initialization for a device
    /// </summary>
    public class DeviceInitializationProcess : DeviceTolerantMessagingNode
    {
        /// <summary>
        /// Create a new instance of the DeviceInitializationProcess node
        /// </summary>
        public DeviceInitializationProcess(CommonDevice device, WorkflowTolerance tolerance)
            : base(device, tolerance)
        {
        } //ctor

        protected override Exception OnValidateStart()
        {
            return null;
        } //OnValidateStart()

        protected override void OnCancel()
        {
        } //OnCancel()

        /// <summary>
        /// Only devices with Api 2.0 or above receive the preset map initialization. Older devices
        /// skip straight to completion.
        /// </summary>
        protected override void OnAttemptStarted()
        {
            if (Device.PropertyContainer.Api >= 2.0f)
            {
                byte[] diagPackage = DiagHelper.CreateInitializePresetMapPacket(Device.PropertyContainer.CommandDestination, Device.PropertyContainer.CommandSource);
                if (!Device.WriteBytes(diagPackage))
                {
                    OnTryAgain(new Exception("Device Initialization Process: Write Preset Map Packet Failed"));
                    return;
                }
                // Only a null reply counts as a failed read; the reply's contents are not
                // examined.
                var packet = Device.ReadBytes(0);
                if (packet == null)
                {
                    OnTryAgain(new Exception("Device Initialization Process: Read Preset Map Packet Result Failed"));
                    return;
                }
            }

            // Both paths wait 300 ms before reporting completion.
            Thread.Sleep(300);
            OnProgress(1.0f);
            OnFinished();
        } //OnAttemptStarted()
    } //class DeviceInitializationProcess
} //namespace Common.Workflow.Nodes
