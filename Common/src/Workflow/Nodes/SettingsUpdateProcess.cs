/*
 * Erases the device's non-volatile settings memory at the address given by its property container.
 * It sends one diagex erase command and waits for a reply, and it refuses to run in bootloader
 * mode.
 */
using System;

namespace Common.Workflow.Nodes
{
    public class SettingsUpdateProcess : DeviceTolerantMessagingNode
    {
        /// <summary>
        /// When true, the erase is skipped and the node finishes straight away.
        /// </summary>
        private bool shouldSkip = false;

        public SettingsUpdateProcess(CommonDevice _device, WorkflowTolerance tolerance)
            : base(_device, tolerance)
        {

        }

        protected override void OnAttemptStarted()
        {
            if (!shouldSkip)
            {
                byte[] diagex = DiagHelper.DiagexNVMEMerase(this.Device.PropertyContainer.CommandDestination, Device.PropertyContainer.CommandSource, Device.PropertyContainer.SettingAddress);
                OnProgress(0.5f);

                if (!this.Device.WriteBytes(diagex))
                {
                    OnTryAgain(new Exception("Settings Update Process: PIC32 Query Device Write Failed"));
                    return;
                }
                // Any non-null reply counts as success; its content is not checked.
                byte[] received = Device.ReadBytes((byte)0);
                if (received == null)
                {
                    OnTryAgain(new Exception("Settings Update Process: PIC32 Query Device Read Failed"));
                    return;
                }
            }
            
            OnProgress(1.0f);
            OnFinished();
           
        }

        protected override Exception OnValidateStart()
        {
            if (Device.PropertyContainer.IsBootloader)
            {
                return new Exception("Cannot programm settings in bootloader mode");
            }
            else
                return null;
        }

        protected override void OnCancel()
        {

        }

        /// <summary>
        /// The empty override does not call base.OnCopyContext, so nothing is taken from the
        /// workflow context.
        /// </summary>
        protected override void OnCopyContext(WorkflowContext context)
        {
        }
    }
}
