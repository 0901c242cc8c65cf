/*
 * Checks that a device mode switch has happened. The device given at construction is kept as the
 * old device. When an attempt starts, the context's current device becomes the new device, but
 * only if none is set yet and its application id differs from the old one. The attempt then
 * requires the old device to be disconnected and the new one connected. Only then does it report
 * the mode change, pause half a second and finish; any failed check errors the node.
 */
using System;
using System.Threading.Tasks;
using Common;

namespace Common.Workflow.Nodes
{
    /// <summary>
    /// A class that handles the process of changing device modes.
    /// </summary>
    public class ChangeDeviceModeProcess : DeviceTolerantMessagingNode
    {
        public CommonDevice OldDevice;
        public CommonDevice NewDevice;

        /// <summary>
        /// Constructs a device mode change process for the given device.
        /// </summary>
        public ChangeDeviceModeProcess(CommonDevice device, WorkflowTolerance tolerance)
            : base(device, tolerance)
        {
            OldDevice = device;
        }
        
        protected override Exception OnValidateStart()
        {
            return null;
        }

        protected override void OnAttemptStarted()
        {
            OnProgress(0.33f);
            // NewDevice stays set after a successful pass, so any later attempt on this node takes
            // the error branch.
            if ((this.NewDevice == null) && !(this.Context.Device.PropertyContainer.ApplicationId == this.OldDevice.PropertyContainer.ApplicationId))
            {
                NewDevice = this.Context.Device;
            }
            else 
            {
                OnErrored(new Exception("Device Changed Fail"));
                return;
            }

            if (this.OldDevice.IsConnected == false && this.NewDevice.IsConnected == true)
            {
                OnDeviceChangeMode(0.66f);
                // The half-second wait blocks this thread before progress reaches 1.
                Task.Delay(500).Wait();
            }
            else
            {
                OnErrored(new Exception("Device Connect Fail"));
                return;
            }

            OnProgress(1);
            OnFinished();
        }

        protected override void OnCancel()
        {
            return;
        }
    }
}
