using System;
using System.IO;
using System.Linq;
using LorsaVel;

namespace Common.Workflow.Nodes
{
    /// <summary>
    /// Updates the CNX codec behind the device's I2C bus with CNXI2CHelper's updater, as
    /// FirmwareUpdateProcess does over USB: the image (the asset source's CNX firmware, else its
    /// external flash file) goes to a temporary .SFS file, and the updater's events end the node.
    /// </summary>
    public class CNXFirmwareUpdateProcess : DeviceTolerantMessagingNode
    {
        private byte[] cnxFirmware;

        public CNXFirmwareUpdateProcess(CommonDevice _device, WorkflowTolerance tolerance)
            : base(_device, tolerance)
        {
        }

        protected override void OnCopyContext(WorkflowContext context)
        {
            base.OnCopyContext(context);

            IWorkflowAssetSource source = context.GetAssetSourceByKey(AssetSourceKey);
            if (source != null)
            {
                cnxFirmware = source.CNXFirmware ?? (source.ExternalFlashFiles == null ? null : source.ExternalFlashFiles.FirstOrDefault());
            }
        }

        protected override Exception OnValidateStart()
        {
            if (cnxFirmware == null)
            {
                return new Exception("There is no CNX firmware to write");
            }
            else if (CNXI2CHelper.DefaultCommunicator == null)
            {
                return new Exception("The CNX I2C updater is not initialized");
            }
            return null;
        }

        protected override void OnCancel()
        {
        }

        protected override void OnAttemptStarted()
        {
            CnxI2CFirmwareUpdater updater = CNXI2CHelper.DefaultCommunicator;
            string cnxFirmwareFile = Path.Combine(FileLocations.SharedDataPath, Guid.NewGuid().ToString("N") + ".SFS");
            File.WriteAllBytes(cnxFirmwareFile, cnxFirmware);

            // The updater is shared and its handlers stay attached, as in FirmwareUpdateProcess;
            // once this update has ended they do nothing.
            bool done = false;
            updater.OnProgressUpdate += progress =>
            {
                if (done) return;
                if (IsCancelled)
                {
                    updater.Cancel();
                }
                else
                {
                    OnProgress(progress);
                }
            };
            updater.OnUpdateFailure += error =>
            {
                if (done) return;
                done = true;
                File.Delete(cnxFirmwareFile);
                OnErrored(new Exception(error));
            };
            updater.OnUpdateSuccess += status =>
            {
                if (done) return;
                done = true;
                File.Delete(cnxFirmwareFile);
                OnProgress(1f);
                OnFinished();
            };
            updater.DoFirmwareUpdate(cnxFirmwareFile);
        }
    }
}
