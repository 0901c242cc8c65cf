/*
 * Programs firmware into a device through the ATtiny command helpers, and can also run an external
 * installer while reporting time-based progress. ProgramFirmwareForATtiny first sends an init
 * command and reads one reply. It then decrypts the stored firmware, parses it as a hex file and
 * writes each record, reading a reply after every record before going on. Write or read failures
 * go to OnTryAgain, and success ends with OnFinished. The firmware bytes come from the constructor
 * but are replaced by an asset source's TinyFirmware when the context is copied.
 */
using EliteUSB;
using Common.DTO;
using Common.Workflow.Messages;
using System;
using System.Diagnostics;

namespace Common.Workflow.Nodes
{
    public class TinyUpdateProcess : DeviceTolerantMessagingNode
    {
        #region private
        /// <summary>
        /// Encrypted firmware image; it is decrypted only when programming starts.
        /// </summary>
        private byte[] firmwareBytes;
        /// <summary>
        /// Percent counter from 0 to 100 used by RunProcessSilent's simulated progress.
        /// </summary>
        private float progress;

        private byte avrChipID = 0x00;

        /// <summary>
        /// The {0} placeholder receives the installer's exit code.
        /// </summary>
        private const string InstallingDriverError = "An error occured while updating the driver ({0}). Would you like to try again?";
        private Process silentInstaller;
        #endregion

        #region protected        
        /// <summary>
        /// With no device it runs on a background thread; with a device, only the CNX MCU type
        /// keeps it off the background thread.
        /// </summary>
        protected override bool RunsOnBackgroundThread
        {
            get
            {
                if (Device == null)
                    return true;
                return !(Device.PropertyContainer.McuType == McuType.CNX);
            }
        }        
        #endregion

        #region Constructor
        public TinyUpdateProcess(CommonDevice _device, WorkflowTolerance tolerance, Byte[] _firmwareBytes)
            : base(_device, tolerance)
        {
            this.firmwareBytes = _firmwareBytes;
        }
        #endregion

        #region Private functions      
        
        /// <summary>
        /// Installer exit codes handled by RunProcessSilent; any other code produces an Errored
        /// event with the formatted InstallingDriverError text.
        /// </summary>
        private enum EXIT_CODE
        {
            SUCCESS = 0,
            DEVICE_NOT_READY = 100,
            DEVICE_DISCONNECTED = 101
        }

        #endregion

        #region protected Node override

        protected override void OnAttemptStarted()
        {
            ProgramFirmwareForATtiny();
        }
        
        #endregion

        #region protected Node used        

        protected override Exception OnValidateStart()
        {
            // Devices that skip firmware updates pass validation before the third-party check is
            // reached, so a third-party device with that flag is accepted.
            if (Device.PropertyContainer.SkipsFirmwareUpdate)
            {
                return null;
            }
            else if (Device.PropertyContainer.McuType == McuType.THIRDPARTY)
            {
                return new Exception("Cannot programm 3rd party devices.");
            }
			return null;
        }

        protected override void OnCopyContext(WorkflowContext context)
        {
            base.OnCopyContext(context);
            // The asset firmware replaces the constructor bytes only when the source exists and
            // its TinyFirmware is non-null.
            IWorkflowAssetSource assetSource = context.GetAssetSourceByKey(AssetSourceKey);
            if (assetSource != null)
            {
                if (assetSource.TinyFirmware != null)
                {
                    this.firmwareBytes = assetSource.TinyFirmware;
                }
            }
        }

        protected override void OnCancel()
        {        
        }
        
        #endregion

        /// <summary>
        /// Starts the installer through shell execute with the runas verb; Verb only takes effect
        /// when UseShellExecute is true.
        /// </summary>
        protected void RunProcessSilent(String exePath)
        {
            Logger.LogInfo("RunProcessSilent() exePath: " + exePath);
            this.progress = 0.0f;
            OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, this.progress);
            ProcessStartInfo driverInstallerInfo = new ProcessStartInfo();
            driverInstallerInfo.Arguments = "–s –v –qn /verysilent /norestart";
            driverInstallerInfo.Verb = "runas";
            driverInstallerInfo.UseShellExecute = true;
            driverInstallerInfo.CreateNoWindow = true;
            driverInstallerInfo.WindowStyle = ProcessWindowStyle.Hidden;
            driverInstallerInfo.FileName = exePath;

            silentInstaller = new Process();
            silentInstaller.StartInfo = driverInstallerInfo;
            silentInstaller.Start();
            // Progress here is based on time, not on the installer: one percent every 300 ms, so
            // it reaches 100% after about 30 s (100 × 300 ms) unless the process exits sooner.
            while(this.progress < 100.0f)
            {
                this.progress += 1.0f;
                OnProgress(this.progress / 100.0f);
                System.Threading.Thread.Sleep(300);      
                if (silentInstaller.HasExited)
                    break;                          
            }
            while (!silentInstaller.HasExited) ;
            OnProgress(1.0f);
            Logger.LogInfo("RunProcessSilent() ExitCode: " + silentInstaller.ExitCode);
            // The exit code is stored on the message before branching, so every outcome below
            // carries it.
            ProgressMessage.ExitCode = silentInstaller.ExitCode;
            switch (silentInstaller.ExitCode)
            {
                case (int)EXIT_CODE.SUCCESS:                    
                    OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, 1.0f);
                    break;
                case (int)EXIT_CODE.DEVICE_NOT_READY:                    
                    OnErrored(new Exception("Device not ready!"));
                    break;
                case (int)EXIT_CODE.DEVICE_DISCONNECTED:                    
                    OnErrored(new Exception("Device disconnected!"));
                    break;
                default:                    
                    ProgressMessage.LogMessage = string.Format(InstallingDriverError, silentInstaller.ExitCode.ToString());
                    OnWorkflowNodeChanged(WorkflowEventType.Errored, ProgressMessage, 1.0f);
                    break;               
            }
        }

        private void ProgramFirmwareForATtiny()
        {

            // roundedProgress is a whole percent; oldRoundedProgress holds the last value sent so
            // that only changes are reported.
            UInt32 oldRoundedProgress = 0;
            UInt32 roundedProgress = 0;
            UInt32 totalHexRecords = 0;
            //1 bootswitch
            //--------------
            byte[] buffer = DiagHelper.attinyInitFlash((byte)Device.PropertyContainer.CommandDestination, (byte)Device.PropertyContainer.CommandSource);

            // If the init write fails, the node returns at once and leaves OnTryAgain to decide
            // what happens next.
            if (!Device.WriteBytes(buffer))
            {
                OnTryAgain(new Exception("ATtiny Update Process: ATtiny Init Device Write Failed"));
                return;
            }
            OnWaitForDevice(300, 0, 0);

            // need a read to clean out the first read buffer from diaglib

            buffer = Device.ReadBytes(0);

            if (buffer == null)
            {
                OnTryAgain(new Exception("ATtiny Update Process: ATtiny Init Device Read Failed"));
                return;
            }
            //2 send data
            //--------------
            HexFile hexFile = new HexFile(Encrypt.DecryptDESByteArray(firmwareBytes));

            // Cancellation is checked at the top of each record, and returning skips OnFinished.
            // Progress uses the count before incrementing: with 250 records, record 0 gives 0% and
            // record 3 gives 300/250 = 1%, and the last record gives 99%. The final 100% comes
            // from the OnProgress(1.0f) after the loop.
            foreach (HexRecord record in hexFile.hexRecordList)
            {

                if (IsCancelled)
                {
                    return;
                }
                // calcualte progress
                roundedProgress = (UInt32)((100.0 * totalHexRecords++) / hexFile.hexRecordList.Count);

                buffer = DiagHelper.attinyWriteHexRecord((byte)Device.PropertyContainer.CommandDestination, (byte)Device.PropertyContainer.CommandSource, record);

                // A failed record write abandons the loop; the next attempt starts again from the
                // init command.
                if (!Device.WriteBytes(buffer))
                {
                    OnTryAgain(new Exception("ATtiny Update Process: ATtiny Flash Device Write Failed"));
                    return;
                }
                OnWaitForDevice(25, (float)( roundedProgress / 100.0 ), 0);
                var retryBuffer = Device.ReadBytes(0);
				// Keeps waiting and reading until the device returns a non-null reply for this
				// record; there is no retry count, and only cancellation ends the loop early.
				while (retryBuffer == null)
				{
					// try to refeed read until success
					if (IsCancelled)
					{
						return;
					}
					OnWaitForDevice(25, (float)(roundedProgress / 100.0), 0);
					retryBuffer = Device.ReadBytes(0);
                }

                // update progress
                if (oldRoundedProgress != roundedProgress)
                {
                    // A Progress event is raised only when the whole percent changes, so 250
                    // records produce about 100 events rather than 250.
                    oldRoundedProgress = roundedProgress;

                    OnProgress(roundedProgress / 100f);
                }
            }
            //3 finish download
            //-----------------
            OnProgress(1.0f);
            // Reached only after every record has been written and answered.
            OnFinished();
        }
    }
}
