using System;
using EliteUSB.Gardavex;


namespace Common.Workflow.Nodes
{
    /// <summary>
    /// This node is to default sidetone and VP setting for Gardavex device 
    /// When device plug in
    /// </summary>
    public class DefaultGardavexSettingProcess : DeviceTolerantMessagingNode
    {
        /// <summary>
        /// Default levels applied on every run; the value is passed unchanged to the RACE device
        /// calls.
        /// </summary>
        int SideToneDefaultValue = 23;
        int VPDefaultValue = 9;

        public DefaultGardavexSettingProcess(CommonDevice _device, WorkflowTolerance tolerance)
            : base(_device, tolerance)
        {
        }

        protected override void OnAttemptStarted()
        {
            //Default settings for sidetone and VP
            RunGardavexDeviceDefaultsProcess();
        }

        protected override Exception OnValidateStart()
        {
            return null;
        }

        protected override void OnCancel()
        {
            return;
        }

        private void RunGardavexDeviceDefaultsProcess()
        {
            // Devices of any other MCU type get nothing sent, and this method calls
            // OnFinished for them.
            if (Device.PropertyContainer.McuType == McuType.GARDAVEX)
            {                
                SendDefaultValue();
            }
            else
            {
                OnFinished();
            }
        }

        private void SendDefaultValue()
        {
            RaceDevice raceDevice = Device.ConnectGardavexDevice(Device.VendorId, Device.ProductId, Device.ProductString);

            byte[] responseBytes = null;

            // Sidetone goes first; a null response stops here so the voice-prompt level is not
            // sent after a failed step.
            responseBytes = raceDevice.SetSideToneLevel(SideToneDefaultValue);
            if (responseBytes == null)
            {
                OnTryAgain(new Exception("DefaultGardavexSettingProcess: SetSideToneLevel failed"));
                return;
            }

            responseBytes = raceDevice.SetVPLevel(VPDefaultValue);
            if (responseBytes == null)
            {
                OnTryAgain(new Exception("DefaultGardavexSettingProcess: SetVPLevel failed"));
                return;
            }

            OnProgress(1);
            OnFinished();
        }
    }
}
