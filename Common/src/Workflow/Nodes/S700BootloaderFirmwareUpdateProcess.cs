/*
 * Updates firmware on the device by writing three Skywork images to fixed files in the shared data
 * folder and then running an external updater executable from the working directory. OnCopyContext
 * has to supply the images first, because a null image makes the file writes fail. While the
 * updater runs, the device's application id is kept in the resetting-devices list. Progress is
 * estimated on a timer, because the external process reports only an exit code. That exit code
 * decides between finishing and the node's error reports.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Common.Workflow.Nodes
{
    public class S700BootloaderFirmwareUpdateProcess : DeviceTolerantMessagingNode
    {
        /// <summary>
        /// Set by the constructor and replaced by the asset source's firmware when it has one.
        /// </summary>
        private byte[] firmwareBytes;
        private byte[] skyworkData;
        private byte[] skyworkParam;
        private byte[] skyworkFirmware;

        /// <summary>
        /// Counts from 0 to 100 in RunProcessSilent; OnProgress receives it divided by 100.
        /// </summary>
        private float progress;
        /// <summary>
        /// Exit codes the updater can return; any other code is reported as a generic update error
        /// that includes the code.
        /// </summary>
        private enum EXIT_CODE
        {
            SUCCESS = 0,
            DEVICE_NOT_READY = 100,
            DEVICE_DISCONNECTED = 101,
        };

        /// <summary>
        /// Runs on a background thread unless the device's MCU type is CNX. With no device, the
        /// background thread is chosen without reading the property container.
        /// </summary>
        protected override bool RunsOnBackgroundThread
        {
            get
            {
                if (Device == null)
                    return true;
                return Device.PropertyContainer.McuType != McuType.CNX;
            }
        }

        public S700BootloaderFirmwareUpdateProcess(CommonDevice _device, WorkflowTolerance tolerance, byte[] _firmwareBytes)
            : base(_device, tolerance)
        {
            this.firmwareBytes = _firmwareBytes;
        }

        protected override void OnAttemptStarted()
        {
            ProgramFirmwareForLightXU();
        }

        protected override Exception OnValidateStart()
        {
            return null;
        }

        /// <summary>
        /// Only non-null assets replace fields, so earlier values survive when the asset source
        /// lacks an image or is missing.
        /// </summary>
        protected override void OnCopyContext(WorkflowContext context)
        {
            base.OnCopyContext(context);

            IWorkflowAssetSource assetSource = context.GetAssetSourceByKey(AssetSourceKey);

            if (assetSource != null)
            {
                if (assetSource.Firmware != null)
                {
                    firmwareBytes = assetSource.Firmware;
                }
                if (assetSource.SkyworkData != null)
                {
                    skyworkData = assetSource.SkyworkData;
                }
                if (assetSource.SkyworkParameter != null)
                {
                    skyworkParam = assetSource.SkyworkParameter;
                }
                if (assetSource.SkyworkFirmware != null)
                {
                    skyworkFirmware = assetSource.SkyworkFirmware;
                }
            }
        }

        protected override void OnCancel()
        {
        }

        private void ProgramFirmwareForLightXU()
        {

            // Fixed file names in the shared data folder; File.WriteAllBytes overwrites any
            // existing file on each run.
            var skyDataPath = Path.Combine(FileLocations.SharedDataPath, "flash.cfs.bin");
            var skyParamPath = Path.Combine(FileLocations.SharedDataPath, "flash1.cfs.bin");
            var skyFirmwarePath = Path.Combine(FileLocations.SharedDataPath, "flash2.cfs.bin");
            try
            {
                // File.WriteAllBytes throws on a null array, so a missing image ends the node here
                // through OnErrored before the device is touched.
                File.WriteAllBytes(skyDataPath, skyworkData);
                File.WriteAllBytes(skyParamPath, skyworkParam);
                File.WriteAllBytes(skyFirmwarePath, skyworkFirmware);
            }
            catch (Exception xe)
            {
                OnErrored(xe);
                Logger.LogException(xe);
                return;
            }

            var applicationId = Device.PropertyContainer.ApplicationId;

            // The id is removed again after the updater returns or throws, on every path past this
            // point.
            ResetDeviceProcess.GetResettingDevices().Add(applicationId);

            // Looks for the updater in the current working directory.
            string bootinstallerExePath = Directory.GetCurrentDirectory() + @"\SkyUpdaterBootloader.exe";
            bool failed = false;
            if (File.Exists(bootinstallerExePath))
            {
                try
                {
                    RunProcessSilent(bootinstallerExePath);
                    // RunProcessSilent has already reported a non-zero exit code through OnErrored
                    // or an Errored event; this flag only suppresses the success reports below.
                    failed = silentInstaller.ExitCode != (int)EXIT_CODE.SUCCESS;
                }
                catch (Exception ex)
                {
                    ProgressMessage.Exception = ex;
                    Logger.LogException(ex);
                    OnErrored(ex);
                    failed = true;
                }
            }
            else
            {
                OnErrored(new Exception("SkyUpdaterBootloader.exe does not exist"));
                failed = true;
            }

            if (!failed)
                OnProgress(1.0f);

            ResetDeviceProcess.GetResettingDevices().Remove(applicationId);

            if (!failed)
                OnFinished();
        }
        /// <summary>
        /// Format string for unknown exit codes; {0} receives the code.
        /// </summary>
        private const string InstallingDriverError = "An error occured while updating the driver ({0}). Would you like to try again?";
        private Process silentInstaller;
        /// <summary>
        /// Starts the updater elevated and hidden, reports estimated progress until it exits, then
        /// maps its exit code to progress or error reports.
        /// </summary>
        protected void RunProcessSilent(string exePath)
        {
            Logger.LogInfo("RunProcessSilent() exePath: " + exePath);
            progress = 0;
            OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, progress);
            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.Arguments = "–s –v –qn /verysilent /norestart";
            // With UseShellExecute true, the runas verb asks Windows to start the process
            // elevated.
            startInfo.Verb = "runas";
            startInfo.UseShellExecute = true;
            startInfo.CreateNoWindow = true;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.FileName = exePath;
            

            silentInstaller = new Process();
            silentInstaller.StartInfo = startInfo;
            silentInstaller.Start();
           
            // Progress advances one percent every 300 ms and reaches 1.0 after about 30 seconds,
            // stopping early if the process exits. An updater that exits after 9 seconds stops the
            // loop near 0.30 (30 ticks).
            while (progress < 100)
            {
                progress = progress + 1;
                OnProgress(progress / 100);
                Thread.Sleep(300);
                if (silentInstaller.HasExited)
                {
                    break;
                }
            }

              while (!silentInstaller.HasExited) ;

              // Reported once the process has exited, before its exit code is checked.
              OnProgress(1);

            Logger.LogInfo("RunProcessSilent() ExitCode: " + silentInstaller.ExitCode);

            // The exit code is also stored on the progress message for listeners.
            ProgressMessage.ExitCode = silentInstaller.ExitCode;
            switch (silentInstaller.ExitCode)
            {
                case (int)EXIT_CODE.SUCCESS:
                    OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, 1);
                    break;
                case (int)EXIT_CODE.DEVICE_NOT_READY:
                    OnErrored(new Exception("Device not ready!"));
                    break;
                case (int)EXIT_CODE.DEVICE_DISCONNECTED:
                    OnErrored(new Exception("Device disconnected!"));
                    break;
                // Unknown codes raise an Errored event directly instead of calling OnErrored. For
                // example, exit code 5 puts "(5)" into the log message.
                default:
                    ProgressMessage.LogMessage = string.Format(InstallingDriverError, silentInstaller.ExitCode.ToString());
                    OnWorkflowNodeChanged(WorkflowEventType.Errored, ProgressMessage, 1);
                    break;
            }
        }
    }




}
