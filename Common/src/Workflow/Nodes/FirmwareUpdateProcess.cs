#if DEBUG
using System.Windows;
#endif
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Linq;
using SolraVel;
using Common;
using Common.ApiDevices;
using Common.ApiDevices.Avr;
using Common.Workflow.Messages;
using Common.ApiDevices.TwoPointFive;
using Common.Gardavex;
using Common.Gardavex.Utility;
using Common.DTO;

namespace Common.Workflow.Nodes
{
    public class FirmwareUpdateProcess : DeviceTolerantMessagingNode
    {
        enum COMMAND_CODE : int
        {
            IMG_HEADER_SIZE = 16,
            IMG_IDX_SIZE = 0,
            IMG_IDX_FWID = 4,
            IMG_IDX_VERSION = 8,
            IMG_IDX_CHECKSUM = 12,

            RESP_BUFFER_SIZE = 64,

            CMD_SIZE = 8,
            CMD_IDX_PROTOCOL = 0,
            CMD_IDX_SIZE = 2,
            CMD_IDX_CMD = 4,
            CMD_IDX_ACK = 8,
            CMD_IDX_DATA = 8,
            CMD_IDX_FWID = 8,
            CMD_IDX_FWVER = 12,

            ACK = 0x01,

            DATA_CHUNK_SIZE = 1024,
        }

        enum EXIT_CODE : int
        {
            SUCCESS = 0,
            DEVICE_NOT_READY = 100,
            DEVICE_DISCONNECTED = 101,
        }

        private byte[] firmwareBytes;
        private byte[] skyworkData;
        private byte[] skyworkParam;
        private byte[] skyworkFirmware;

        private float progress;

        private DeviceInfoMessage deviceInfoMessage;
        private int PID_S6XMinusTx_GIP = 0x0043;
        private int PID_S6XMinusTx_White_GIP = 0x004C;

        private byte avrChipID = 0;

        public FirmwareUpdateProcess(CommonDevice _device, WorkflowTolerance tolerance, byte[] _firmwareBytes) : base(_device, tolerance)
        {
            firmwareBytes = _firmwareBytes;
        }

        protected override bool RunsOnBackgroundThread
        {
            get
            {
                if (Device == null)
                {
                    return true;
                }
                return (Device.PropertyContainer.McuType != McuType.CNX);
            }
        }

        protected override void OnAttemptStarted()
        {
            if (Device.PropertyContainer.SkipsFirmwareUpdate)
            {
                OnProgress(1f);
                OnFinished();
            }
            else if (McuType.PIC32 == Device.PropertyContainer.McuType)
            {
                ProgramFirmwareForPIC32();
            }
            else if (Device.PropertyContainer.McuType == McuType.PIC18)
            {
                ProgramFirmwareForPIC18();
            }
            else if (McuType.CNX == Device.PropertyContainer.McuType)
            {
                if (Device.PropertyContainer.HasCNX)
                {
                    ProgramFirmwareForCNX();
                }
                else
                {
                    OnProgress(1f);
                    OnFinished();
                }
            }
            else if (McuType.LIGHTXU == Device.PropertyContainer.McuType)
            {
                if (Device.PropertyContainer.HasLightXU)
                {
                    ProgramFirmwareForLightXU();
                }
                else
                {
                    OnProgress(1f);
                    OnFinished();
                }
            }
            else if (McuType.AVR == Device.PropertyContainer.McuType)
            {
                ProgramFirmwareForAVR();
            }
            else if (McuType.GARDAVEX == Device.PropertyContainer.McuType)
            {
                ProgramFirmwareForGardavex();
            }
            else
            {
                OnErrored(new Exception("Cannot programm 3rd party devices."));
            }
        }

        protected override Exception OnValidateStart()
        {
            if (Device.PropertyContainer.SkipsFirmwareUpdate)
            {
                return null;
            }
            else if (Device.PropertyContainer.McuType == McuType.THIRDPARTY)
            {
                return new Exception("Cannot programm 3rd party devices.");
            }
            else if (Device.PropertyContainer.McuType != McuType.CNX && Device.PropertyContainer.McuType != McuType.LIGHTXU && Device.PropertyContainer.McuType != McuType.GARDAVEX && !Device.PropertyContainer.IsBootloader)
            {
                return new Exception("Cannot programm firmware if not in bootloader mode");
            }

            return null;
        }

        protected override void OnCopyContext(WorkflowContext context)
        {
            base.OnCopyContext(context);

            IWorkflowAssetSource assetSource = context.GetAssetSourceByKey(AssetSourceKey);

            if (assetSource != null)
            {
                if (assetSource.Firmware != null)
                {
                    firmwareBytes = assetSource.Firmware;

                    if (McuType.GARDAVEX == Device.PropertyContainer.McuType)
                    {
                        ConvertExtractFirmwareToBinGardavex();
                    }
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

        protected override WorkflowMessage OnCreateNodeMessage()
        {
            deviceInfoMessage = new DeviceInfoMessage();
            return deviceInfoMessage;
        }

        protected override void OnCancel()
        {

        }

        private void ConvertExtractFirmwareToBinGardavex()
        {
            string fullfileName = System.IO.Path.Combine(FileLocations.SharedDataPath, string.Format("{0}.bin", Device.PropertyContainer.ApplicationId));
            try
            {
                System.IO.File.WriteAllBytes(fullfileName, firmwareBytes);
            }
            catch (System.Exception ex)
            {
                OnErrored(ex);
                Logger.LogException(ex);
            }
        }

        //SkyUpdater & SkyUpdaterBootloader
        private void ProgramFirmwareForLightXU()
        {
            string fullfileName = Path.Combine(FileLocations.SharedDataPath, "flash.cfs.bin");
            string fullfileName1 = Path.Combine(FileLocations.SharedDataPath, "flash1.cfs.bin");
            string fullfileName2 = Path.Combine(FileLocations.SharedDataPath, "flash2.cfs.bin");

            try
            {
                System.IO.File.WriteAllBytes(fullfileName, skyworkData);
                System.IO.File.WriteAllBytes(fullfileName1, skyworkParam);
                System.IO.File.WriteAllBytes(fullfileName2, skyworkFirmware);
            }
            catch (Exception ex)
            {
                OnErrored(ex);
                Logger.LogException(ex);
                return;
            }

            int pid = Device.PropertyContainer.ApplicationId;
            //Add the to resetting list so the HID polling logic in ACCController doesn't complain about writing to the device when the update command gets sent                
            ResetDeviceProcess.GetResettingDevices().Add(pid);

            string installerPath = System.IO.Directory.GetCurrentDirectory() + "\\SkyUpdater.exe";

            if (Device.PropertyContainer is S700Bootloader)
            {
                installerPath = System.IO.Directory.GetCurrentDirectory() + "\\SkyUpdaterBootloader.exe";
            }

            bool failed = false;
            if (File.Exists(installerPath))
            {
                try
                {
                    RunProcessSilent(@installerPath);
                    failed = silentInstaller.ExitCode != (int)EXIT_CODE.SUCCESS;
                }
                catch (Exception ex)
                {
                    ProgressMessage.Exception = ex;
                    Logger.LogException(ex);
                    failed = true;
                    OnErrored(ex);
                }
            }
            else
            {
                failed = true;
                OnErrored(new Exception("SkyUpdater.exe does not exist"));
            }
            ResetDeviceProcess.GetResettingDevices().Remove(pid);
            if (failed)
            {
                return;
            }
            OnProgress(1f);
            OnFinished();
        }

        Process silentInstaller;

        private const string InstallingDriverError = "An error occured while updating the driver ({0}). Would you like to try again?";
        protected void RunProcessSilent(string exePath)
        {
            Logger.LogInfo("RunProcessSilent() exePath: " + exePath);
            progress = 0;
            OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, progress);

            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.Arguments = "–s –v –qn /verysilent /norestart";
            startInfo.Verb = "runas";
            startInfo.UseShellExecute = true;
            startInfo.CreateNoWindow = true;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.FileName = exePath;

            silentInstaller = new Process();
            silentInstaller.StartInfo = startInfo;
            silentInstaller.Start();

            while (progress < 100)
            {
                progress += 1;
                OnProgress(progress / 100);
                Thread.Sleep(300);
                if (silentInstaller.HasExited)
                {
                    break;
                }
            }

            while (silentInstaller.HasExited == false)
            {
                //Wait until .exe closes
            }

            OnProgress(1f);

            Logger.LogInfo("RunProcessSilent() ExitCode: " + silentInstaller.ExitCode);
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
                default:
                    ProgressMessage.LogMessage = string.Format(InstallingDriverError, silentInstaller.ExitCode.ToString());
                    OnWorkflowNodeChanged(WorkflowEventType.Errored, ProgressMessage, 1);
                    break;
            }
        }
        //end skyuodater

        private void ProgramFirmwareForCNX()
        {
            CnxFirmwareUpdater cnxFirmwareUpdater = CNXHelper.DefaultCommunicator;
            
            string cnxFirmwareFile = Path.Combine(FileLocations.SharedDataPath, Guid.NewGuid().ToString("N") + ".SFS");

            try
            {
                System.IO.File.WriteAllBytes(cnxFirmwareFile, firmwareBytes);
            }
            catch (Exception ex)
            {
                OnErrored(ex);
                Logger.LogException(ex);
                return;
            }
            bool finished = false;

            if (cnxFirmwareUpdater.ConnectToDevice(Device.PropertyContainer.ApplicationId, Device.PropertyContainer.VendorId) == true)
            {         
                cnxFirmwareUpdater.OnProgressUpdate += (float progress) =>
                {
                    if (IsCancelled)
                    {
                        try
                        {
                            cnxFirmwareUpdater.Cancel();
                        }
                        catch (Exception ex)
                        {
                            Logger.LogException(ex);
                        }
                    }
                    else
                    {
                        if (!finished)
                        {
                            OnProgress(progress);
                        }
                    }
                };

                cnxFirmwareUpdater.OnStatusUpdate += (string status) =>
                {
                    Logger.LogInfo(status);
                };

                cnxFirmwareUpdater.OnUpdateFailure += (string errorString) =>
                {
                    cnxFirmwareUpdater.Disconnect();
                    OnErrored(new Exception(errorString));
                };

                cnxFirmwareUpdater.OnUpdateSuccess += (string successString) =>
                {
                    finished = true;

                    cnxFirmwareUpdater.Disconnect();

                    try
                    {
                        System.IO.File.Delete(cnxFirmwareFile);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                        return;
                    }

                    OnProgress(1f);
                    OnFinished();
                };

                cnxFirmwareUpdater.DoFirmwareUpdate(cnxFirmwareFile);
            }
            else
            {
                OnTryAgain(new Exception("Firmware Update Process: Could Not Connect To CNX Device"));
            }
        }

        private void ProgramFirmwareForPIC32()
        {
            HexFile hexFile = new HexFile(Encrypt.DecryptDESByteArray(firmwareBytes));

            uint ptcProgress = 0;
            uint ptcProgressCnt = 0;
            uint ptcProgressTotal = 0;

            byte[] command = DiagHelper.bootloaderPIC32QueryDevice();

            if (!Device.WriteBytes(command))
            {
                OnTryAgain(new Exception("Firmware Update Process: PIC32 Query Device Write Failed"));
                return;
            }

            byte[] version = Device.ReadBytes(0);

            if (version == null)
            {
                // try again just incase 
                if (!Device.WriteBytes(command))
                {
                    OnTryAgain(new Exception("Firmware Update Process: PIC32 Query Device Write Failed"));
                    return;
                }
                version = Device.ReadBytes(0);
                if (version == null)
                {
                    OnTryAgain(new Exception("Firmware Update Process: PIC32 Query Device Read Failed"));
                    return;
                }
            }

            string bootloaderVersion = DiagHelper.bootloaderPIC32GetVersion(version);
            OnWorkflowNodeChanged(WorkflowEventType.Message, new WorkflowMessage()
            {
                LogMessage = string.Format("Bootloader Version: {0}", bootloaderVersion)
            }, 0);

            byte[] eraseFlashCommand = DiagHelper.bootloaderPIC32EraseFlash();

            if (!Device.WriteBytes(eraseFlashCommand))
            {
                OnTryAgain(new Exception("Firmware Update Process: PIC32 Erase Device Write Failed"));
                return;
            }

            // allow for the erasing of flash
            Thread.Sleep(Device.PropertyContainer.EraseMcuFlashDelayMs);

            byte[] eraseDeviceResult = Device.ReadBytes(0);

            if (eraseDeviceResult == null)
            {
                OnTryAgain(new Exception("Firmware Update Process: PIC32 Erase Device Read Failed"));
                return;
            }


            var hexRecords = hexFile.hexRecordList;
            foreach (var record in hexRecords)
            {
                if (IsCancelled)
                {
                    return;
                }

                byte[] hexRecordArray = DiagHelper.bootloaderPIC32WriteWriteFlashRecord(record);
                if (!Device.WriteBytes(hexRecordArray))
                {
                    OnTryAgain(new Exception("Firmware Update Process: PIC32 Write Flash Write Failed"));
                    return;
                }

                byte[] writeDataFlashProgrammingResult = Device.ReadBytes(0);

                if (writeDataFlashProgrammingResult == null || writeDataFlashProgrammingResult[3] != 0)
                {
                    OnTryAgain(new Exception("Firmware Update Process: PIC32 Write Flash Read-Verify Failed"));
                    return;
                }

                double percentGoal = 100.0;

                ptcProgress = (uint)(percentGoal * (float)(ptcProgressCnt++) / (float)hexRecords.Count);

                if (ptcProgressTotal != ptcProgress)
                {
                    ptcProgressTotal = ptcProgress;
                    OnProgress((float)(ptcProgress / percentGoal));
                }
            }

            if (Device.PropertyContainer.Api >= 2.0)
            {
                byte[] signFlashCommand = DiagHelper.bootloaderPIC32SignFlash();
                if (!Device.WriteBytes(signFlashCommand))
                {
                    OnTryAgain(new Exception("Firmware Update Process: PIC32 Sign Flash Write Failed"));
                    return;
                }

                byte[] signFlashResult = Device.ReadBytes(0);

                if (signFlashResult == null)
                {
                    OnTryAgain(new Exception("Firmware Update Process: PIC32 Sign Flash Read-Verify Failed"));
                    return;
                }
            }

            OnProgress(1f);
            OnFinished();
        }

        private void ProgramFirmwareForPIC18()
        {
            HexFile hexFile = new HexFile(Encrypt.DecryptDESByteArray(firmwareBytes));

            uint ptcProgress = 0;
            uint ptcProgressCnt = 0;
            uint ptcProgressTotal = 0;

            var flashDataList = hexFile.FlashDataArrayForPIC18();
            var adressVal = hexFile.AddressOfFirstDataRecord();

            byte[] command = DiagHelper.bootloaderPIC18QueryDevice();

            if (!Device.WriteBytes(command))
            {
                OnTryAgain(new Exception("Firmware Update Process: PIC18 Query Device Write Failed"));
                return;
            }

            byte[] version = Device.ReadBytes(0);

            if (version == null)
            {
                OnTryAgain(new Exception("Firmware Update Process: PIC18 Query Device Read Failed"));
                return;
            }

            byte[] eraseFlashCommand = DiagHelper.bootloaderPIC18EraseFlash();

            if (!Device.WriteBytes(eraseFlashCommand))
            {
                OnTryAgain(new Exception("Firmware Update Process: PIC18 Erase Device Write Failed"));
                return;
            }

            // allow for the erasing of flash
            Thread.Sleep(Device.PropertyContainer.EraseMcuFlashDelayMs);

            byte[] programCompleteCommand = DiagHelper.bootloaderPIC18ProgramComplete();

            if (!Device.WriteBytes(programCompleteCommand))
            {
                OnTryAgain(new Exception("Firmware Update Process: PIC18 Program Complete Failed"));
                return;
            }

            foreach (byte[] dataArray in flashDataList)
            {
                if (IsCancelled)
                {
                    return;
                }

                byte[] bootLoaderCommand = DiagHelper.bootloaderPIC18WriteFlashData(dataArray, adressVal);

                if (!Device.WriteBytes(bootLoaderCommand))
                {
                    OnTryAgain(new Exception("Firmware Update Process: PIC18 Write Flash Write Failed"));
                    return;
                }

                byte[] programFlashAdressCommand = DiagHelper.bootloaderPIC18ReadFlashAtAddress(adressVal);

                if (!Device.WriteBytes(programFlashAdressCommand))
                {
                    OnTryAgain(new Exception("Firmware Update Process: PIC18 Read Flash Write Failed"));
                    return;
                }

                byte[] receivedData = Device.ReadBytes(0);

                if (receivedData == null)
                {
                    OnTryAgain(new Exception("Firmware Update Process: PIC18 Read Flash Read Failed"));
                    return;
                }

                for (int i = 0; i < 0x3A; i++)
                {
                    byte md = receivedData[6 + i];
                    byte fw = dataArray[i];

                    if (md != fw)
                    {
                        OnTryAgain(new Exception("Firmware Update Process: PIC18 Verify Flash Failed"));
                        return;
                    }
                }

                adressVal += 0x3A;

                double percentGoal = 100.0;

                ptcProgress = (uint)(percentGoal * (float)(ptcProgressCnt++) / (float)flashDataList.Count);

                if (ptcProgressTotal != ptcProgress)
                {
                    ptcProgressTotal = ptcProgress;
                    OnProgress((float)(ptcProgress / percentGoal));
                }
            }

            if (Device.PropertyContainer.Api >= 2.0)
            {
                byte[] signFlashCommand = DiagHelper.bootloaderPIC18SignFlash();
                if (!Device.WriteBytes(signFlashCommand))
                {
                    OnTryAgain(new Exception("Firmware Update Process: PIC18 Sign Flash Failed"));
                    return;
                }
            }

            OnProgress(1f);
            Thread.Sleep(100);
            OnFinished();

        }

        private void ProgramFirmwareForGardavex()
        {
            string fullfileName = System.IO.Path.Combine(FileLocations.SharedDataPath, string.Format("{0}.bin", Device.PropertyContainer.ApplicationId));

            bool IsReceiver = Device.PropertyContainer.DeviceClass == CommonDeviceClass.Receiver ? true : false;

            GardavexManager.Inst.dfuInfoResponseStatus += GardavexUpdateStatus;
            GardavexManager.Inst.dfuProgress = GardavexUpdateProgress;

            bool isReady = GardavexManager.Inst.InitConnectForUpdating(Device.PropertyContainer.VendorId, Device.PropertyContainer.ApplicationId, IsReceiver);
            if (isReady)
            {
                Logger.LogInfo("[FirmwareUpdateProcess] StartUpdateFirmware " + Device.PropertyContainer.ApplicationId);
                ResetDeviceProcess.GetResettingDevices().Add(Device.PropertyContainer.ApplicationId);
                GardavexManager.Inst.StartUpdateFirmware(fullfileName);
            }
            else
            {
                GardavexManager.Inst.dfuInfoResponseStatus -= GardavexUpdateStatus;
                OnTryAgain(new Exception("Firmware Update Process: Could Not Connect To Gardavex Device"));
            }
        }

        private void GardavexUpdateStatus(bool isSuccess, string message, MsgInfo info)
        {
            if (!isSuccess && info != null)
            {
                Logger.LogError("[FirmwareUpdateProcess] StartUpdateFirmware failed " + message);
                if ((Device.PropertyContainer is S6XMinusTx_HID)|| (Device.PropertyContainer is S6XMinusTx_White_HID) || (Device.PropertyContainer is S6XMinusTx_GIP)|| (Device.PropertyContainer is S6XMinusTx_White_GIP))
                {
                    OnProgress(1f);
                    OnFinished();
                    GardavexManager.Inst.dfuInfoResponseStatus -= GardavexUpdateStatus;   
                }
                else
                {
                    OnErrored(new Exception(message));
                }
            }
            else if (isSuccess)
            {
                if (info.statusCode == 5)
                {
                    Logger.LogInfo("[FirmwareUpdateProcess] ApplyNewFirmware " + Device.PropertyContainer.ApplicationId + message);
                    OnProgress(1f);
                    GardavexManager.Inst.ApplyNewFirmware();
                }
                else if (info.statusCode == 1)
                {
                    Logger.LogInfo("[FirmwareUpdateProcess] STATUS_DFU_SUCCESS " + Device.PropertyContainer.ApplicationId + message);
                }
                else if (info.statusCode == 0)
                {
                    Logger.LogInfo("[FirmwareUpdateProcess] STATUS_SUCCESS " + Device.PropertyContainer.ApplicationId + message);
                    GardavexManager.Inst.CloseConnection();
                    GardavexManager.Inst.dfuInfoResponseStatus -= GardavexUpdateStatus;
                    string milestones = info.msg;
                    Logger.LogInfo("[FirmwareUpdateProcess]" + milestones);

                    string[] substrings = milestones.Split('.');
                    VersionInfo version = new VersionInfo
                    {
                        MajorVersion = int.Parse(substrings[0]),
                        MinorVersion = int.Parse(substrings[1]),
                        ReleaseVersion = int.Parse(substrings[2]),
                        OptionalVersion = int.Parse(substrings[3])
                    };
                    deviceInfoMessage.FirmwareVersion = version;
                    Context.FirmwareVersion = deviceInfoMessage.FirmwareVersion;

                    OnProgress(1f);
                    OnFinished();
                }
            }
        }

        private void GardavexUpdateProgress(float progress)
        {
            OnProgress(progress);
        }

        private void ProgramFirmwareForARM()
        {
            if (firmwareBytes == null) return;

            int imgSize = BitConverter.ToInt32(firmwareBytes, (int)COMMAND_CODE.IMG_IDX_SIZE);

            byte[] storageOpenCommand = DiagHelper.storageOpenCommand(imgSize);
            if (SendCommandARM(storageOpenCommand) == null)
            {
                OnTryAgain(new Exception("Firmware Update Process: ARM STORAGE_OPEN declined"));
                return;
            }

            for (int idx = (int)COMMAND_CODE.IMG_HEADER_SIZE; idx < imgSize; idx += (int)COMMAND_CODE.DATA_CHUNK_SIZE)
            {
                int currentChunkSize = imgSize - idx;

                if (currentChunkSize > (int)COMMAND_CODE.DATA_CHUNK_SIZE)
                {
                    currentChunkSize = (int)COMMAND_CODE.DATA_CHUNK_SIZE;
                }

                byte[] dataWriteCommand = DiagHelper.dataWriteCommand(8 + currentChunkSize, firmwareBytes);
                if (SendCommandARM(dataWriteCommand) == null)
                {
                    OnTryAgain(new Exception("Firmware Update Process: ARM DATA_WRITE declined"));
                    return;
                }
            }

            byte[] storageCloseCommand = DiagHelper.storageCloseCommand();
            if (SendCommandARM(storageCloseCommand) == null)
            {
                OnTryAgain(new Exception("Firmware Update Process: ARM DATA_CLOSE_REQUEST declined"));
                return;
            }

            byte[] checksumCommand = DiagHelper.checksumARMCommand();
            byte[] checksumReceived = SendCommandARM(checksumCommand);
            if (checksumReceived == null)
            {
                OnTryAgain(new Exception("Firmware Update Process: ARM DATA_WRITE declined"));
                return;
            }

            if (GetInt(checksumReceived, 8) != BitConverter.ToInt32(firmwareBytes, (int)COMMAND_CODE.IMG_IDX_CHECKSUM))
            {
                OnTryAgain(new Exception("Firmware Update Process: ARM Wrong CHECKSUM"));
                return;
            }

            byte[] dataInstallCommand = DiagHelper.dataInstallCommand(BitConverter.ToInt32(firmwareBytes, (int)COMMAND_CODE.IMG_IDX_VERSION));

            if (SendCommandARM(dataInstallCommand) == null)
            {
                OnTryAgain(new Exception("Firmware Update Process: ARM DATA_INSTALL declined"));
                return;
            }
        }

        private byte[] SendCommandARM(byte[] command)
        {
            if (!Device.WriteBytes(command))
            {
                OnTryAgain(new Exception("Firmware Update Process: ARM WriteBytes Fail on DATA_REQUEST"));
                return null;
            }

            byte[] responsePacket = Device.ReadBytes(0);
            if (responsePacket == null)
            {
                OnTryAgain(new Exception("Firmware Update Process: ARM No response on DATA_RESPONSE"));
                return null;
            }

            if (responsePacket[(int)COMMAND_CODE.CMD_IDX_ACK] != (int)COMMAND_CODE.ACK)
            {
                OnTryAgain(new Exception("Firmware Update Process: ARM dataRequest declined"));
                return null;
            }

            if (responsePacket[(int)COMMAND_CODE.CMD_IDX_DATA] == 0x00)
            {
                return null;
            }

            return responsePacket;
        }

        private int ValidateImage(int size, int fwId)
        {
            int expectedSize = BitConverter.ToInt32(firmwareBytes, (int)COMMAND_CODE.IMG_IDX_SIZE) + (int)COMMAND_CODE.IMG_HEADER_SIZE;
            if (size != expectedSize)
            {
                return -1;
            }

            if (fwId != BitConverter.ToInt32(firmwareBytes, (int)COMMAND_CODE.IMG_IDX_FWID))
            {
                return -1;
            }

            return BitConverter.ToInt32(firmwareBytes, (int)COMMAND_CODE.IMG_IDX_VERSION);
        }

        private int GetInt(byte[] array, int idx)
        {
            int val = 0xFF & array[idx + 0];
            val += (0xff & array[idx + 1]) << 8;
            val += (0xFF & array[idx + 2]) << 16;
            val += (0xFF & array[idx + 3]) << 24;
            return val;
        }

        private int GetFirmwareId()
        {
            byte[] getAccessoryCommand = DiagHelper.getAccessoryInforARMCommand();

            byte[] responsePacket = SendCommandARM(getAccessoryCommand);
            if (responsePacket != null)
            {
                return GetInt(responsePacket, (int)COMMAND_CODE.CMD_IDX_FWID);
            }

            return 0;
        }

        private int GetSignature()
        {
            byte[] getAccessoryCommand = DiagHelper.getAccessoryInforARMCommand();

            byte[] responsePacket = SendCommandARM(getAccessoryCommand);
            if (responsePacket != null)
            {
                return GetInt(responsePacket, (int)COMMAND_CODE.CMD_IDX_FWVER);
            }

            return 0;
        }

        private string SetSerialNumber(string serial)
        {
            byte[] setSerialNumberCmd = DiagHelper.setSerialNumberCommand(serial);

            byte[] responsePacket = SendCommandARM(setSerialNumberCmd);
            if (responsePacket == null)
            {
                return null;
            }
            else
            {
                return serial.Substring(0, 8);
            }
        }


        private void ProgramFirmwareForAVR()
        {
            byte[] firmwareBytes_temp = Encrypt.DecryptDESByteArray(firmwareBytes);

            uint expectedFlashSize = (uint)firmwareBytes_temp.Length;

            uint padByteCount;
            if (expectedFlashSize % 4096 != 0)
                padByteCount = 4096 - (expectedFlashSize % 4096);
            else
                padByteCount = 0;
            byte[] data = new byte[expectedFlashSize + padByteCount];

            Array.Copy(firmwareBytes_temp, 0, data, 0, expectedFlashSize);
            expectedFlashSize = expectedFlashSize + padByteCount;

            if ((Device.PropertyContainer.DeviceClass == CommonDeviceClass.Transmitter) && (expectedFlashSize > 0x1F000))
            {
                OnTryAgain(new Exception("Firmware Update Process: AVR Tx Flash too large"));
                return;
            }
            else if ((Device.PropertyContainer.DeviceClass == CommonDeviceClass.Receiver) && (expectedFlashSize > 0x7F000))
            {
                OnTryAgain(new Exception("Firmware Update Process: AVR Rx Flash too large"));
                return;
            }

            uint progressTotalSteps = expectedFlashSize / 4096 + expectedFlashSize / 4096 + expectedFlashSize / 4096;
            uint progressCnt = 0;

            float ptcProgress = 0.0f;

            byte[] ver = DiagHelper.bootloaderAvrGetChipID();
            if (!Device.WriteBytes(ver))
            {
                OnTryAgain(new Exception("Firmware Update Process: AVR Read Chip ID Write Failed"));
                return;
            }
            byte[] cidR = Device.ReadBytes(0);
            if (cidR == null)
            {
                OnTryAgain(new Exception("Firmware Update Process: AVR Read Chip ID Read Failed"));
                return;
            }
            if (0x01 == cidR[1])
            {
                OnTryAgain(new Exception("Firmware Update Process: AVR Read Chip ID Read Error"));
                return;
            }
            avrChipID = cidR[11];
            if ((0x0C != avrChipID) && (0x0D != avrChipID))
            {
                OnTryAgain(new Exception("Firmware Update Process: AVR Read Chip ID Not Supported"));
                return;
            }

            List<byte[]> flashSetupCommandList = DiagHelper.bootloaderAvrFlashSetupCommands(avrChipID);

            foreach (byte[] command in flashSetupCommandList)
            {
                if (!Device.WriteBytes(command))
                {
                    OnTryAgain(new Exception("Firmware Update Process: AVR Setup Command Write Failed"));
                    return;
                }
            }

            if (0 == AvrWriteRecoveryInfoIntoHighFlash(progressCnt, progressTotalSteps))
            {
                OnTryAgain(new Exception("Firmware Update Process: AVR High Flash Error Recovery Marking Failed"));
                return;
            }

            List<byte[]> commandList = DiagHelper.bootloaderAvrFlashEraseCommands(0, expectedFlashSize, avrChipID);
            uint timeCnt = 0;

            foreach (byte[] command in commandList)
            {
                if (!Device.WriteBytes(command))
                {
                    OnTryAgain(new Exception("Firmware Update Process: AVR Erase Command Write Failed"));
                    return;
                }

                if (++timeCnt > 2)
                {
                    Thread.Sleep(350);

                    ptcProgress = (float)progressCnt / (float)progressTotalSteps;
                    OnProgress(ptcProgress);
                    progressCnt++;
                    timeCnt = 0;
                }
            }

            // 1st 4k sector written last for "post programming error revocery"
            // 1st 4k sector not written on last iteration if programming recovery is occurring
            uint p1_pgrmSz = 4096;
            byte[] fData1 = new byte[expectedFlashSize - p1_pgrmSz];
            Array.Copy(data, p1_pgrmSz, fData1, 0, expectedFlashSize - p1_pgrmSz);

            progressCnt = ProgramFirmwareForAVR_WriteFlashBytes(fData1, p1_pgrmSz, progressCnt, progressTotalSteps);
            if (0 == progressCnt)
            {
                return;
            }

            progressCnt = ProgramFirmwareForAVR_VerifyFlashBytes(fData1, p1_pgrmSz, progressCnt, progressTotalSteps);
            if (0 == progressCnt)
            {
                return;
            }

            byte[] fData2 = new byte[p1_pgrmSz];
            Array.Copy(data, (uint)0, fData2, 0, p1_pgrmSz);

            progressCnt = ProgramFirmwareForAVR_WriteFlashBytes(fData2, (uint)0, progressCnt, progressTotalSteps);
            if (0 == progressCnt)
            {
                return;
            }

            progressCnt = ProgramFirmwareForAVR_VerifyFlashBytes(fData2, (uint)0, progressCnt, progressTotalSteps);
            if (0 == progressCnt)
            {
                return;
            }

            OnProgress(1f);
            Thread.Sleep(100);
            OnFinished();
        }

        private uint ProgramFirmwareForAVR_WriteFlashBytes(byte[] flashBytes, uint sectionStartAddress, uint progressCnt, uint progressTotalSteps)
        {
            byte[] localArray = new byte[256];

            // bootloader "Write Flash Page"
            uint blockByteCnt = 0;
            uint addressCnt = sectionStartAddress;

            for (uint cnt = 0; cnt < flashBytes.Count(); cnt += 256)
            {
                Array.Copy(flashBytes, cnt, localArray, 0, 256);

                byte[] commandWriteData = DiagHelper.bootloaderAvrWriteFlashCommand(localArray, blockByteCnt, 256);
                blockByteCnt = blockByteCnt + 256;
                if (!Device.WriteBytes(commandWriteData))
                {
                    OnTryAgain(new Exception("Firmware Update Process: AVR Write Flash Block Command Write Failed"));
                    return 0;
                }

                Thread.Sleep(10);

                // resync with the device after every 4k of data
                if (0 == ((cnt + 256) & 4095))
                {
                    Thread.Sleep(10);
                    List<byte[]> commandList = DiagHelper.bootloaderAvrFlashWritePerformBlockWrite(addressCnt, avrChipID);
                    addressCnt += 4096;

                    foreach (byte[] command in commandList)
                    {
                        if (!Device.WriteBytes(command))
                        {
                            OnTryAgain(new Exception("Firmware Update Process: AVR Write Resynch Command Write Failed"));
                            return 0;
                        }
                    }

                    Thread.Sleep(10);
                    blockByteCnt = 0;

                    float ptcProgress = (float)progressCnt / (float)progressTotalSteps;
                    OnProgress(ptcProgress);
                    progressCnt++;
                }
            }

            return progressCnt;
        }

        private uint ProgramFirmwareForAVR_VerifyFlashBytes(byte[] flashBytes, uint sectionStartAddress, uint progressCnt, uint progressTotalSteps)
        {
            uint ptcAddrCnt;
            uint firmwareVerifyAddress = 0;

            for (ptcAddrCnt = 0; ptcAddrCnt < flashBytes.Count(); ptcAddrCnt += 4096)
            {
                List<byte[]> commandList = DiagHelper.bootloaderAvrFlashReadBlockSetup(ptcAddrCnt + sectionStartAddress, avrChipID);

                foreach (byte[] command in commandList)
                {
                    if (!Device.WriteBytes(command))
                    {
                        OnTryAgain(new Exception("Firmware Update Process: AVR Read Setup Command Write Failed"));
                        return 0;
                    }
                }

                for (uint jCnt = 0; jCnt < 4096; jCnt += 16)
                {
                    byte[] commandRead16Bytes = DiagHelper.bootloaderAvrReadFlashCommand(jCnt, avrChipID);

                    if (!Device.WriteBytes(commandRead16Bytes))
                    {
                        OnTryAgain(new Exception("Firmware Update Process: AVR Read Command Write Failed"));
                        return 0;
                    }

                    Thread.Sleep(2);

                    byte[] data16 = Device.ReadBytes(0);
                    if (data16 == null)
                    {
                        OnTryAgain(new Exception("Firmware Update Process: AVR Read Command Read Failed"));
                        return 0;
                    }

                    for (int ptcCnt = 0; ptcCnt < 16; ptcCnt++)
                    {
                        byte md = data16[11 + ptcCnt];
                        byte fw = flashBytes[ptcCnt + firmwareVerifyAddress];

                        if (md != fw)
                        {
                            OnTryAgain(new Exception("Firmware Update Process: AVR Verify Flash Failed"));
                            return 0;
                        }
                    }

                    firmwareVerifyAddress = firmwareVerifyAddress + 16;
                }

                float ptcProgress = (float)progressCnt / (float)progressTotalSteps;
                OnProgress(ptcProgress);
                progressCnt++;
            }

            return progressCnt;
        }

        private uint AvrWriteRecoveryInfoIntoHighFlash(uint progressCnt, uint progressTotalSteps)
        {
            // erase 4k under 4k after addressable high flash initial address
            uint hBaseAddress = 4096;

            uint startAddress;
            if (Device.PropertyContainer.DeviceClass == CommonDeviceClass.Transmitter)
                startAddress = 0x1F000;
            else
                startAddress = 0x7F000;

            List<byte[]> commandList = DiagHelper.bootloaderAvrFlashEraseCommands(startAddress, startAddress + hBaseAddress, avrChipID);

            uint timeCnt = 0;
            foreach (byte[] command in commandList)
            {
                if (!Device.WriteBytes(command))
                {
                    return 0;
                }

                if (++timeCnt > 2)
                {
                    Thread.Sleep(350);
                    timeCnt = 0;
                }
            }

            int appId = Device.PropertyContainer.ApplicationId;
            int magicCode = 0x10F5;

            byte[] hData = new byte[hBaseAddress];
            for (int ix = 0; ix < hData.Length; ix++)
            {
                hData[ix] = 0xFF;
            }
            hData[0] = (byte)((magicCode >> 0) & 0xFF);
            hData[1] = (byte)((magicCode >> 8) & 0xFF);
            hData[2] = (byte)((appId >> 0) & 0xFF);
            hData[3] = (byte)((appId >> 8) & 0xFF);

            if (0 == ProgramFirmwareForAVR_WriteFlashBytes(hData, startAddress, progressCnt, progressTotalSteps))
            {
                return 0;
            }

            if (0 == (progressCnt = ProgramFirmwareForAVR_VerifyFlashBytes(hData, startAddress, progressCnt, progressTotalSteps)))
            {
                return 0;
            }

            return progressCnt;
        }
    }
}
