/*
 * Reads a device's firmware version, plus Bluetooth and CNX versions and preset names where they
 * apply, into a DeviceInfoMessage, and copies the firmware version into the workflow context for
 * later nodes. The base node creates the message through OnCreateNodeMessage and supplies the
 * context through OnCopyContext, and OnAttemptStarted then runs RunDeviceInfoProcess, which picks
 * a reader by MCU type. Every reader except the Gardavex one runs to its end on the calling
 * thread, after which RunDeviceInfoProcess reports completion. The Gardavex reader subscribes to
 * two events on the shared Gardavex manager, sends a request and returns, so finishing, retrying
 * or erroring happens in those event handlers. Failures go to OnTryAgain or OnErrored, and
 * countRequestFirmwareVersion is shared by the LightXU retry loop and the Gardavex retries, both
 * capped by maxCount.
 */
using Common.Gardavex;
using EliteUSB.Gardavex;
using Common.Gardavex.Utility;
using Common.ApiDevices;
using Common.DTO;
using Common.Workflow.Messages;
using System;
using System.Linq;
using System.Text;
using System.Threading;
using TwoPointFive = Common.ApiDevices.TwoPointFive;


namespace Common.Workflow.Nodes
{
    /// <summary>
    /// Defines a workflow node to query the corresponding MCU for the device's firmware version.
    /// </summary>
    public class DeviceInfoProcess : DeviceTolerantMessagingNode
    {
        /// <summary>
        /// Starts false and is replaced from the context in OnCopyContext; when true,
        /// OnValidateStart lets the node start on a device in bootloader mode.
        /// </summary>
        private bool defaultBootloaderValues; // for "de-bricking" - force reading of variables
        /// <summary>
        /// When true, RunDeviceInfoProcess waits for the device's estimated boot time before
        /// sending any command.
        /// </summary>
        private bool waitForDeviceBoot;
        /// <summary>
        /// Read only by ReadPICDeviceInfo, where it decides whether preset names are read from the
        /// device.
        /// </summary>
        private bool readPresets;

        // instantiate as necessary
        private DeviceInfoMessage deviceInfoMessage;

        /// <summary>
        /// Set in OnCopyContext and read for PowerOnType and by InitConnection, so OnCopyContext
        /// must run before the attempt starts.
        /// </summary>
        private WorkflowContext wfContext;

        /// <summary>
        /// Process-wide manager instance; handlers attached to its events stay attached after this
        /// node is done unless removed, which is why every exit path unhooks them.
        /// </summary>
        private GardavexManager gardavexManager;
        /// <summary>
        /// Counts version requests for both LightXU reads and Gardavex requests; it is reset to
        /// zero on success, on giving up, and at the start of a LightXU read.
        /// </summary>
        private int countRequestFirmwareVersion = 0;
        /// <summary>
        /// Retry cap: LightXU gives up after five failed reads, and the Gardavex path raises an
        /// error on the failure status that follows its fifth request.
        /// </summary>
        private int maxCount = 5;

        /// <summary>
        /// Initializes the workflow node.
        /// </summary>
        /// <param name="_device">The device for which to query version information.</param>
        /// <param name="_waitForDeviceBoot">True if the device is not expected to answer immediately; used for initial reads after power up.</param>
        /// <param name="_readPresets">True if preset values should be read; default is false.</param>
        /// <param name="tolerance">Indicates failure tolerance during workflow operation.</param>
        public DeviceInfoProcess(CommonDevice _device, bool _waitForDeviceBoot, bool _readPresets, WorkflowTolerance tolerance) : base(_device, tolerance)
        {
            waitForDeviceBoot = _waitForDeviceBoot;
            // Cleared here and overwritten later from the context, so the constructor never allows
            // bootloader reads on its own.
            defaultBootloaderValues = false;
            readPresets = _readPresets;
            // Cached once; the same instance is used for subscribing and for unsubscribing, so the
            // removals match the additions.
            gardavexManager = GardavexManager.Inst;
        }

        /// <summary>
        /// Called by the node to create the message for the node.
        /// </summary>
        /// <returns>The message that was created.</returns>
        protected override WorkflowMessage OnCreateNodeMessage()
        {
            // A new message per call; the field keeps it so the readers and the asynchronous
            // Gardavex handler can fill the same object the base node returns.
            this.deviceInfoMessage = new DeviceInfoMessage();
            return deviceInfoMessage;
        }

        /// <summary>
        /// Method invoked when the attempt process has been started.
        /// </summary>
        protected override void OnAttemptStarted()
        {
            // For Gardavex devices this returns before the version is known; completion then comes
            // from the manager's events.
            RunDeviceInfoProcess();
           
        }

        /// <summary>
        /// Validates that the operation can be started.
        /// </summary>
        /// <returns>Null if no errors found; otherwise an exception indicating failure.</returns>
        protected override Exception OnValidateStart()
        {
            // A device in bootloader mode is refused unless the context asked for default
            // bootloader values.
            if (!this.defaultBootloaderValues && this.Device.PropertyContainer.IsBootloader)
            {
                return new Exception("Cannot query version in bootloader");
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Copy the contextual information to the node operation.
        /// </summary>
        /// <param name="context">Contextual information for the node operation.</param>
        protected override void OnCopyContext(WorkflowContext context)
        {
            base.OnCopyContext(context);
            // OnValidateStart relies on this value, so the context's setting takes precedence over
            // the constructor default.
            this.defaultBootloaderValues = context.DefaultBootloaderValues;
            // The whole context is kept because HandlePowerOnDevice reads and resets its
            // PowerOnType and the Gardavex connection needs it.
            this.wfContext = context;
        }

        /// <summary>
        /// Method invoked when the node operation is canceled.
        /// </summary>
        protected override void OnCancel()
        {
            // Removing a handler that was never added does nothing for ordinary C# events, so this
            // is harmless when the Gardavex branch never ran.
            this.gardavexManager.ResponseFirmwareVersionCompleted -= this.GardavexManager_ResponseFirmwareVersionCompleted;
            this.gardavexManager.dfuInfoResponseStatus -= this.GardavexUpdateStatus;
        }

        /// <summary>
        /// Method invoked in the derived class to retrieve custom information from the device.
        /// </summary>
        protected virtual void OnReadCustomInfo()
        {
        }

        /// <summary>
        /// Method invoked to process the device information.
        /// </summary>
        private void RunDeviceInfoProcess()
        {
            // In bootloader mode no reader runs; the node goes straight to the custom-info hook
            // and finishes without a firmware version on the message.
            if (!this.Device.PropertyContainer.IsBootloader)
            {
                if (this.waitForDeviceBoot)
                {
                    // Blocks the calling thread for the device's estimated boot time before the
                    // reader sends its first command.
                    this.OnWaitForDevice(this.Device.PropertyContainer.EstimatedBootTimeMillis, 0.4f, 0.0f);                 
                }

               
                // Any MCU type not named in this chain, PIC32 included, falls through to the PIC
                // reader.
                if (Device.PropertyContainer.McuType == McuType.THIRDPARTY)
                {
                    Read3rdPartyDeviceInfo();
                }
                else if (Device.PropertyContainer.McuType == McuType.CNX)
                {
                    this.ReadCNXDeviceInfo();
                }
                else if (Device.PropertyContainer.McuType == McuType.AVR)
                {
                    this.ReadAVRDeviceInfo();
                }
                else if (Device.PropertyContainer.McuType == McuType.LIGHTXU)
                {
                    // The counter is shared with the Gardavex retries and previous attempts, so it
                    // starts from zero before the recursive LightXU loop uses it.
                    countRequestFirmwareVersion = 0;
                    this.ReadLightXUDeviceInfo();

                }
                else if (Device.PropertyContainer.McuType == McuType.GARDAVEX)
                {
                    this.ReadGardavexDeviceInfo();
                    // Returning here skips the shared finish below; the Gardavex event handlers
                    // report progress and finish or retry on their own.
                    return;
                }
                else
                {
                    this.ReadPICDeviceInfo();
                }
            }
            // Runs after each synchronous reader and after the bootloader case, giving derived
            // classes a hook before completion is reported.
            this.OnReadCustomInfo();
            this.OnProgress(1.0f);
            this.OnFinished();
        }


        /// <summary>
        /// Starts an asynchronous Gardavex read: hooks the response and status events, opens the
        /// connection, sends one version request and counts it.
        /// </summary>
        protected void ReadGardavexDeviceInfo()
        {
            // Removing before adding keeps exactly one subscription of each handler even when the
            // node is retried, so a single response never runs the handlers twice.
            this.gardavexManager.ResponseFirmwareVersionCompleted -= this.GardavexManager_ResponseFirmwareVersionCompleted;
            this.gardavexManager.dfuInfoResponseStatus -= this.GardavexUpdateStatus;
            this.gardavexManager.ResponseFirmwareVersionCompleted += this.GardavexManager_ResponseFirmwareVersionCompleted;
            this.gardavexManager.dfuInfoResponseStatus += this.GardavexUpdateStatus;

            // Headsets open the connection as an application; every other device class does not.
            bool isApp = (Device.PropertyContainer.DeviceClass == CommonDeviceClass.Headset) ? true : false;
            bool isInitialized = false;

            Logger.LogInfo("[DeviceInfoProcess] InitConnection : " + this.Device.PropertyContainer.ApplicationId);
            isInitialized = gardavexManager.InitConnection(Device.PropertyContainer.VendorId, Device.PropertyContainer.ApplicationId, isApp, this.wfContext);

            if (isInitialized)
            {
                // Only sends the request; the version arrives through
                // ResponseFirmwareVersionCompleted, and failures through dfuInfoResponseStatus.
                gardavexManager.GetVersionInfo();

                this.OnProgress(0.5f);
                // The half-second pause blocks the calling thread before the attempt method
                // returns.
                Thread.Sleep(500);

                // The first request counts as one toward maxCount, so GardavexUpdateStatus allows
                // four more requests.
                this.countRequestFirmwareVersion++;
            }
            else
            {
                // No event handler will fire for this attempt, so the retry is requested here
                // directly while the handlers stay attached.
                this.OnTryAgain(new Exception("Device Info Process: Could Not Init Gardavex Connection"));
            }

        }

        /// <summary>
        /// Raised by the Gardavex manager with the version object as sender. A null version schedules
        /// a retry; a non-null one unhooks both handlers first so a later response cannot run this
        /// node again.
        /// </summary>
        private void GardavexManager_ResponseFirmwareVersionCompleted(object o, EventArgs e)
        {
            // The version is passed as the event sender; a null sender yields null and takes the
            // retry branch, while a sender of another type throws InvalidCastException.
            VersionInfo versionInfo = (DTO.VersionInfo)o;
            if (versionInfo != null)
            {
                // Both handlers are removed before any further work so a later response or status
                // cannot drive this node again.
                gardavexManager.ResponseFirmwareVersionCompleted -= this.GardavexManager_ResponseFirmwareVersionCompleted;
                gardavexManager.dfuInfoResponseStatus -= this.GardavexUpdateStatus;

                // Clears the shared counter so a later read starts with the full retry budget.
                this.countRequestFirmwareVersion = 0;
                this.deviceInfoMessage.FirmwareVersion = versionInfo;

                
                // Makes the version available to later workflow nodes through the shared context.
                this.Context.FirmwareVersion = this.deviceInfoMessage.FirmwareVersion;

                // Called here because this path never returns to RunDeviceInfoProcess, where the
                // hook otherwise runs.
                this.OnReadCustomInfo();

                this.OnProgress(0.7f);

                Logger.LogInfo("[Device Info Process]: ResponseFirmwareVersionCompleted - " + versionInfo.ToString());

                // For headsets, HandleHeadsetStatus may power on or reconnect the device and move
                // progress to 1.0 before the node finishes.
                if (Device.PropertyContainer.DeviceClass == CommonDeviceClass.Headset)
                {
                    // Queries the headset's status with this code and acts on its report.
                    HandleHeadsetStatus(DiagHelper.MMI_STATUS_GARDAVEX);

                    // The following settings are only pushed when the workflow powered the device
                    // on for a flash.
                    if (wfContext.PowerOnType == WorkflowPowerOn.Flash)
                    {

                        

                        // For these receiver types two setting values are written with a
                        // one-second pause between them; the returned results are not checked.
                        if (Device.PropertyContainer is TwoPointFive.S6XPlusRx
                            || Device.PropertyContainer is TwoPointFive.S6XPlusRx_Red
                            || Device.PropertyContainer is TwoPointFive.S6XPlusRx_Camo
                            || Device.PropertyContainer is TwoPointFive.S6XPlusRx_Teal
                            || Device.PropertyContainer is TwoPointFive.S6XPlusRx_Peach)
                        {
                            SendCommandSettingGardavex(S600Xv2SettingsInfo.Setting.MicMonitor, 23);
                            Thread.Sleep(1000);

                            SendCommandSettingGardavex(S600Xv2SettingsInfo.Setting.Tones, 9);
                        }
                    }
                }
                else
                {

                    // These product ids are handled as dongle-class devices; only for them, and
                    // only during a flash, is the Gardavex connection closed here.
                    bool isDonglePlusDevices = (Device.ProductId == 75 ||
                                        Device.ProductId == 322 ||
                                        Device.ProductId == 67 ||
                                        Device.ProductId == 76);

                    // Only these product ids, and only during a flash, finish and close the
                    // connection here; every other device falls through to the single OnFinished
                    // below.
                    if (isDonglePlusDevices)
                    {
                        if (wfContext.PowerOnType == WorkflowPowerOn.Flash)
                        {
                            this.OnProgress(1.0f);
                            this.OnFinished();

                            // The connection is closed after the node has reported finished.
                            Common.Gardavex.GardavexManager.Inst.CloseConnection();
                            // The response handler was already removed above; this removes the
                            // status handler again before the early return, which avoids a second
                            // OnFinished.
                            gardavexManager.dfuInfoResponseStatus -= this.GardavexUpdateStatus;
                            return;
                        }
                    }

                }

                // Reached on every non-null response except dongle-class devices during a flash,
                // which have already finished above.
                this.OnFinished();
            }
            else
            {
                // A null version retries while both handlers stay attached, so the next response
                // still reaches this method.
                this.OnTryAgain(new Exception("Device Info Process: ResponseFirmwareVersionForGardavex - fail"));
            }

        }

        /// <summary>
        /// Handles Gardavex status reports: every message is logged, and a failure that carries
        /// MsgInfo either sends another version request or ends the node with an error.
        /// </summary>
        private void GardavexUpdateStatus(bool isSuccess, string message, MsgInfo info)
        {
            Logger.LogInfo(message);
            // Successes and failures without MsgInfo are only logged; the non-short-circuit &
            // evaluates both sides, which is harmless for these two boolean operands.
            if (!isSuccess & info != null)
            {
                // Trace: the initial request leaves the count at 1, failures at 1 through 4 each
                // send a new request and raise it to 5, and the next failure errors out.
                if (countRequestFirmwareVersion == maxCount)
                {
                    this.countRequestFirmwareVersion = 0;
                    // Unhooks both handlers before erroring so no later event reaches a node that
                    // has already failed.
                    gardavexManager.ResponseFirmwareVersionCompleted -= this.GardavexManager_ResponseFirmwareVersionCompleted;
                    gardavexManager.dfuInfoResponseStatus -= this.GardavexUpdateStatus;
                    OnErrored(new Exception(message));
                }
                else
                {
                    // Sends another request and counts it; the manager's next response or status
                    // drives what happens next.
                    gardavexManager.GetVersionInfo();
                    this.countRequestFirmwareVersion++;
                }
            }
            
        }

        /// <summary>
        /// Sends a Gardavex code, and on success waits the given milliseconds before reporting the
        /// given progress; on failure it requests a retry without waiting.
        /// </summary>
        private void SendCommandGardavex(string command, string errorMessage, int timeout, float progress, bool isRead)
        {
            if (SendCommandGardavexDevice(command, isRead))
            {
                System.Threading.Thread.Sleep(timeout);
                this.OnProgress(progress);
            }
            else
            {
                this.OnTryAgain(new Exception(errorMessage));
            }
        }

        /// <summary>
        /// Method invoked to read the LightXU MCU device information.
        /// </summary>
        protected void ReadLightXUDeviceInfo()
        {

            // Bounded recursion: each failed read adds one and calls this method again, so after
            // five failed reads the count equals maxCount, is reset, and a retry is requested.
            if (countRequestFirmwareVersion == maxCount)
            {
                countRequestFirmwareVersion = 0;
                this.OnTryAgain(new Exception("Device Info Process: Could Not Read LightXU Device Info"));
            }
            else
            {
                if(!ReadFirmwareVersionLightXU())
                {
                    countRequestFirmwareVersion++;
                    // The recursion depth is at most maxCount, so the stack grows by no more than
                    // five frames.
                    this.ReadLightXUDeviceInfo();
                  
                }
                else
                {
                    // Success leaves the version on the message and the context, already set by
                    // ReadFirmwareVersionLightXU.
                    countRequestFirmwareVersion = 0;
                }
            }
        }

        /// <summary>
        /// Returns true only after it has stored a valid version on the message and the context;
        /// devices whose RequirePowerUp is false get false without any command being sent.
        /// </summary>
        private bool ReadFirmwareVersionLightXU()
        {
            if(Device.PropertyContainer.RequirePowerUp)
            {
                System.Threading.Thread.Sleep(500);

                // power up the device
                byte[] queryVersionCmd = DiagHelper.getLUDSystemTurnOnCmd();
                byte[] responseBytes = null;

                //Power On Command On test because it gives COM error even if when it does power on the device
                if (!this.Device.WriteBytes(queryVersionCmd))
                {
                }

                // Gives the device time to start after the power-on command and before the version
                // query.
                System.Threading.Thread.Sleep(1500);

                // query version
                queryVersionCmd = DiagHelper.queryVersion();
                // WriteReadVerifyForLightXU fills responseBytes through the ref parameter; a false
                // return leaves it unusable, so the method returns before indexing it.
                if (!this.Device.WriteReadVerifyForLightXU(queryVersionCmd, ref responseBytes))
                {
                    return false;
                }
                // 05010605  02 07 0d 0b
                byte major = responseBytes[2];
                // Bytes 2, 3 and 4 of the reply are taken as major, minor and release.
                byte minor = responseBytes[3];
                byte release = responseBytes[4];

                // && stops at the first part that fails, and validateVersion has already requested
                // a retry for it; for example, parts 1, 4 and 12 fail on the release.
                if (validateVersion(major) && validateVersion(minor) && validateVersion(release))
                {
                    this.deviceInfoMessage.FirmwareVersion = new VersionInfo { MajorVersion = major, MinorVersion = minor, ReleaseVersion = release };
                    this.Context.FirmwareVersion = this.deviceInfoMessage.FirmwareVersion;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts values from 0 to 9; a larger value requests a retry itself and returns false, so
        /// callers only need to return.
        /// </summary>
        private bool validateVersion(byte version)
        {
            if( version < 0 )
            {
                OnTryAgain(new Exception("Device Info Process: Version lower than 0"));
                return false;
            }

            if( version > 9)
            {
                OnTryAgain(new Exception("Device Info Process: Version larger than 9"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Method invoked to read the PIC device information.
        /// </summary>
        protected void ReadPICDeviceInfo()
        {
            // power up the device
            byte[] commandBytes = null;
            byte[] responseBytes = null;

            // Powers the device on first when the workflow's power-on type and device type call
            // for it, so the following reads get answers.
            this.HandlePowerOnDevice();

            int major, minor, release;
            // The version read goes through the device object; on failure nothing is stored and
            // the rest of the reader is skipped.
            if (!this.Device.ReadFirmwareVersion(out major, out minor, out release))
            {
                this.OnTryAgain(new Exception("Device Info Process: Could Not Read Firmware Version"));
                return;
            }

            this.deviceInfoMessage.FirmwareVersion = new VersionInfo { MajorVersion = major, MinorVersion = minor, ReleaseVersion = release };
            this.Context.FirmwareVersion = this.deviceInfoMessage.FirmwareVersion;

            // Only Bluetooth devices at API 1.5 or above are queried; from API 2.5 the device is
            // powered on first and the reply is numeric instead of text.
            if (this.Device.PropertyContainer.HasBluetooth && this.Device.PropertyContainer.Api >= 1.5)
            {
                if (this.Device.PropertyContainer.Api >= 2.5)
                {
                    this.PowerOnPICDevice();
                }

                commandBytes = DiagHelper.queryBTVersion();
                if (!this.Device.WriteBytes(commandBytes))
                {
                    this.OnTryAgain(new Exception("Device Info Process: Could Not Write BT Command Bytes"));
                    return;
                }

                responseBytes = Device.ReadBytes(0);
                if (responseBytes == null)
                {
                    this.OnTryAgain(new Exception("Device Info Process: Could Not Read BT Command Bytes"));
                    return;
                }

                if (this.Device.PropertyContainer.Api >= 2.5)
                {
                    //  00 05 01 08 64 30/0f 32
                    //  00 05 01 00 ff 00 00
                    if (0xff != responseBytes[4])
                    {
                        // Byte 4 is the whole part and byte 5 the hundredths, so bytes 3 and 12
                        // give 3.12; float.ToString uses the current culture's decimal separator.
                        float btver = (responseBytes[4]) + ((responseBytes[5]) / 100f);
                        this.deviceInfoMessage.BluetoothVersion = btver.ToString();
                    }
                }
                else
                {                   
                    // Below API 2.5 the reply is treated as text; byte 0 is skipped and each
                    // non-zero byte from 1 to 63 is packed to the front, so the response must hold
                    // at least 64 bytes.
                    byte index = 0;
                    byte[] revisedResponse = new byte[64];

                    for (byte i = 1; i < 64; i++)
                    {
                        if (0 != responseBytes[i])
                        {
                            revisedResponse[index] = responseBytes[i];
                            index++;
                        }
                    }

                    // Substring trims the zero padding after the packed bytes; for example, reply
                    // bytes 1 to 5 of 'V', 0, '1', '.', '2' give "V1.2".
                    this.deviceInfoMessage.BluetoothVersion = Encoding.UTF8.GetString(revisedResponse).Substring(0, index);
                }
            }

            if (this.Device.PropertyContainer.HasCNX)
            {
                commandBytes = DiagHelper.queryCNXVersion();
                if (!this.Device.WriteBytes(commandBytes))
                {
                    this.OnTryAgain(new Exception("Device Info Process: Could Not Write CNX Version Command Bytes"));
                    return;
                }

                responseBytes = Device.ReadBytes(0);
                if (responseBytes == null)
                {
                    this.OnTryAgain(new Exception("Device Info Process: Could Not Read CNX Version Command Bytes"));
                    return;
                }

                // The four CNX version parts come from reply bytes 2, 6, 10 and 14.
                this.deviceInfoMessage.CNXVersion = new VersionInfo { MajorVersion = responseBytes[2], MinorVersion = responseBytes[6], ReleaseVersion = responseBytes[10], OptionalVersion = responseBytes[14] };
            }

            // Assets are chosen by the firmware version just read, so the preset list depends on
            // the version stored above.
            this.Device.PropertyContainer.SetPublicAssetsByVersion(this.deviceInfoMessage.FirmwareVersion);
            if ((null != this.Device.PropertyContainer.PublicAssets) && this.readPresets)
            {
                foreach (CommonDeviceAssetGroup assetGroup in this.Device.PropertyContainer.PublicAssets)
                {
                    if (assetGroup.AssetType == DeviceAssetType.Preset)
                    {
                        foreach (CommonDeviceAssetItem assetItem in assetGroup.Presets)
                        {
                            string name = this.Device.ReadPresetName(assetGroup, assetItem);
                            if (null == name)
                            {
                                // Clears any names already gathered so a retry does not find a
                                // partial preset list; the null-conditional call allows a message
                                // with no preset collection.
                                this.deviceInfoMessage.Presets?.Clear();
                                this.OnTryAgain(new Exception("Device Info Process: Could Not Read Preset Name At Address " + assetItem.StartAddress));
                                return;
                            }

                            this.deviceInfoMessage.AddPreset(assetGroup.PresetType, name, assetItem.IsReadOnly);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method invoked to get information about a 3rd Party device
        /// </summary>
        protected void Read3rdPartyDeviceInfo()
        {
            // Third-party devices are not queried; they get version 0.0.0 on the message.
            this.deviceInfoMessage.FirmwareVersion = new VersionInfo { MajorVersion = 0, MinorVersion = 0, ReleaseVersion = 0 };
        }

        /// <summary>
        /// ReadAVRDeviceInfo
        /// </summary>
        protected void ReadAVRDeviceInfo()
        {
            // The AVR reply is read after a short wait, and its text digits are located by the
            // position of a marker byte.
            byte[] commandBytes = DiagHelper.avrApplicationQueryFirmwareVersion();
            if (!this.Device.WriteBytes(commandBytes))
            {
                this.OnTryAgain(new Exception("Device Info Process: AVR Could Not Read Firmware Version write FAIL"));
                return;
            }

            System.Threading.Thread.Sleep(100); // need enough time for response to be available in the pipe

            byte[] responseBytes = this.Device.ReadBytes(0);
            if (responseBytes == null)
            {
                this.OnTryAgain(new Exception("Device Info Process: AVR Could Not Read Firmware Version read FAIL"));
                return;
            }
            System.Threading.Thread.Sleep(10);

            //set version info
            //E => 01 0F 0E FF   01 00 00 00   00 00 00 00   01 00 00 00   01 00 00 34   00 00 00 44   11 01 41
            //D => 01 0F 5E 31   01 00 00 00   00 00 00 00   00 FF FF FF   00 00 02 34   00 00 00 44   09 00 64
            //B => 01 8B 0E 64   01 00 00 00   00 00 00 00   00 E0 02 00   01 00 02 34   00 00 00 44   29 01 69
            HandlePowerOnDevice();
            // The position of byte value 44 among indexes 10 to 12 picks the format, and the
            // digits before it, starting at index 9, are text digits turned into numbers by
            // subtracting 0x30.
            if (44 == responseBytes[10]) //Z.Y.X
            {
                byte revision = (byte)(responseBytes[9] - 0x30);
                deviceInfoMessage.FirmwareVersion = new VersionInfo { MajorVersion = 0, MinorVersion = 0, ReleaseVersion = revision };
            }
            else if (44 == responseBytes[11]) //Y.XX 
            {
                byte minor = (byte)(responseBytes[9] - 0x30);
                byte revision = (byte)(responseBytes[10] - 0x30);
                deviceInfoMessage.FirmwareVersion = new VersionInfo { MajorVersion = 0, MinorVersion = minor, ReleaseVersion = revision };
            }
            else if (44 == responseBytes[12]) //X.YZ
            {
                // Example: bytes 9 to 12 of 0x32, 0x31, 0x35 and 44 give version 2.1.5.
                byte major = (byte)(responseBytes[9] - 0x30);
                byte minor = (byte)(responseBytes[10] - 0x30);
                byte revision = (byte)(responseBytes[11] - 0x30);
                deviceInfoMessage.FirmwareVersion = new VersionInfo { MajorVersion = major, MinorVersion = minor, ReleaseVersion = revision };
            }
            else
            {
                // With no marker in those positions the version is 0.0.0.
                deviceInfoMessage.FirmwareVersion = new VersionInfo { MajorVersion = 0, MinorVersion = 0, ReleaseVersion = 0 };
            }

            // For this application id, major + minor/10 + release/100 is compared against 0.27;
            // 0.2.5 gives 0.25 and disables pairing after a firmware update, while 0.0.0 gives 0
            // and is skipped.
            if (Device.PropertyContainer.ApplicationId == 8498)
            {
                var versionRxtx = deviceInfoMessage.FirmwareVersion.MajorVersion + (deviceInfoMessage.FirmwareVersion.MinorVersion / 10.0) + (deviceInfoMessage.FirmwareVersion.ReleaseVersion / 100.0);
                if ((0.0 != versionRxtx) && (0.27 > versionRxtx))
                {
                    Device.PropertyContainer.PairAfterFirmwareUpdate = false;
                }
            }

            // Runs after every format branch, so the context always receives the parsed or zeroed
            // AVR version.
            this.Context.FirmwareVersion = this.deviceInfoMessage.FirmwareVersion;
        }

        /// <summary>
        /// Reads the CNX version string through the shared communicator and splits it into numbered
        /// parts; product 8579 uses a different version string and product 8464 parses its parts as
        /// hexadecimal.
        /// </summary>
        protected void ReadCNXDeviceInfo()
        {
            // connect to device
            SolraVel.CnxFirmwareUpdater communicator = CNXHelper.DefaultCommunicator;
            int fromBase = 10;

            if(communicator.ConnectToDevice(Device.PropertyContainer.ApplicationId, Device.PropertyContainer.VendorId))
            {
                string fwVersion = communicator.GetCurrentValidVersionString();

                if (Device.ProductId == 8579)
                {
                    fwVersion = communicator.GetCurrentFirmwareVersionString();
                }

                if( null != fwVersion)
                {
                    if (8464 == Device.ProductId)
                    {
                        fromBase = 16;
                    }

                    // Splits on '-', ',' and '.' and drops empty parts; in base 16, "1.0a.3" gives
                    // 1, 10 and 3. Fewer than three parts throw IndexOutOfRangeException, and a
                    // part that is not a number throws FormatException.
                    string[] versions = fwVersion.Split(new char[] { '-', ',', '.' }, StringSplitOptions.RemoveEmptyEntries);
                    // Exactly four parts also fill OptionalVersion; any other count uses only the
                    // first three.
                    if (4 == versions.Length)
                    {
                        deviceInfoMessage.FirmwareVersion = new VersionInfo { MajorVersion = Convert.ToInt32(versions[0], fromBase), MinorVersion = Convert.ToInt32(versions[1], fromBase), ReleaseVersion = Convert.ToInt32(versions[2], fromBase), OptionalVersion = Convert.ToInt32(versions[3], fromBase) };
                    }
                    else
                    {
                        deviceInfoMessage.FirmwareVersion = new VersionInfo { MajorVersion = Convert.ToInt32(versions[0], fromBase), MinorVersion = Convert.ToInt32(versions[1], fromBase), ReleaseVersion = Convert.ToInt32(versions[2], fromBase) };
                    }

                    // Disconnects after parsing; an exception thrown while parsing leaves the
                    // communicator connected.
                    communicator.Disconnect();
                }
                else
                {
                    communicator.Disconnect();
                    this.OnTryAgain(new Exception("Device Info Process: Could Not Read CNX Device Version"));
                }
            }
            else
            {
                // No disconnect is needed here because the connection was never made.
                this.OnTryAgain(new Exception("Device Info Process: Could Not Connect to CNX Device"));
            }
        }
        
        /// <summary>
        /// PowerOnPICDevice
        /// </summary>
        private void PowerOnPICDevice()
        {
            // Sends the power-up command addressed with the device's command destination and
            // source, waits the estimated boot time, then reads a reply that is only checked for
            // null.
            if(!Device.WriteBytes(DiagHelper.DiagexPowerUpCommand(Device.PropertyContainer.CommandDestination, Device.PropertyContainer.CommandSource)))
            {
                this.OnTryAgain(new Exception("Device Info Process: Could not Power Up Device"));
                return;
            }
            
            // Blocks for the full estimated boot time before the reply is read.
            System.Threading.Thread.Sleep(Device.PropertyContainer.EstimatedBootTimeMillis); // need time to power up before read

            byte[] responseBytes = Device.ReadBytes(0);
            if (responseBytes == null)
            {
                this.OnTryAgain(new Exception("Device Info Process: Could not read command to Power Up Device"));
                return;
            }
        }

        /// <summary>
        /// PowerOnAVRDevice
        /// </summary>
        private void PowerOnAVRDevice()
        {
            // Same sequence as PowerOnPICDevice but with the AVR power-on command.
            if (!Device.WriteBytes(DiagHelper.avrApplicationPowerOn()))
            {
                this.OnTryAgain(new Exception("Device Info Process: Could not Power Up Device"));
                return;
            }

            System.Threading.Thread.Sleep(Device.PropertyContainer.EstimatedBootTimeMillis); // need time to power up before read

            byte[] responseBytes = Device.ReadBytes(0);
            if (responseBytes == null)
            {
                this.OnTryAgain(new Exception("Device Info Process: Could not read command to Power Up Device"));
                return;
            }
        }

        /// <summary>
        /// HandlePowerOnDevice
        /// </summary>
        private void HandlePowerOnDevice()
        {
            // Powers the device on only for the listed property container types under a Flash or
            // Restore power-on type; the Flash list also contains S600Pv2Tx and S600GPv2Tx, which
            // Restore does not.
            bool poweron = false;

            if (wfContext.PowerOnType == WorkflowPowerOn.Flash)
            {
                if (Device.PropertyContainer is TwoPointFive.S600Xv2 ||
                    Device.PropertyContainer is TwoPointFive.S600DDXv2 ||
                    Device.PropertyContainer is TwoPointFive.S600Pv2Rx ||
                    Device.PropertyContainer is TwoPointFive.ReS600Xv2 ||
                    Device.PropertyContainer is TwoPointFive.ReS600Pv2Rx ||
                    Device.PropertyContainer is TwoPointFive.S600Pv2Tx ||
                    Device.PropertyContainer is TwoPointFive.S600DDPv2Rx ||
                    Device.PropertyContainer is TwoPointFive.S600GPv2Tx ||
                    Device.PropertyContainer is TwoPointFive.Quick7PRx ||
                    Device.PropertyContainer is TwoPointFive.LongBowRx ||
                    Device.PropertyContainer is TwoPointFive.S6PPlusRx ||
                    Device.PropertyContainer is TwoPointFive.HaloPRx ||
                    Device.PropertyContainer is TwoPointFive.HaloXRx ||
                    Device.PropertyContainer is TwoPointFive.Jetta ||
                    Device.PropertyContainer is Common.ApiDevices.Avr.JaguarRx)
                {
                    poweron = true; // only pop in popupless mode
                }
            }
            else if (wfContext.PowerOnType == WorkflowPowerOn.Restore)
            {
                if (Device.PropertyContainer is TwoPointFive.S600Xv2 ||
                    Device.PropertyContainer is TwoPointFive.S600DDXv2 ||
                    Device.PropertyContainer is TwoPointFive.S600Pv2Rx ||
                    Device.PropertyContainer is TwoPointFive.ReS600Xv2 ||
                    Device.PropertyContainer is TwoPointFive.ReS600Pv2Rx ||
                    Device.PropertyContainer is TwoPointFive.S600DDPv2Rx ||
                    Device.PropertyContainer is TwoPointFive.LongBowRx ||
                    Device.PropertyContainer is TwoPointFive.Quick7PRx ||
                    Device.PropertyContainer is TwoPointFive.Jetta ||
                    Device.PropertyContainer is TwoPointFive.S6PPlusRx ||
                    Device.PropertyContainer is TwoPointFive.HaloPRx ||
                    Device.PropertyContainer is TwoPointFive.HaloXRx ||
                    Device.PropertyContainer is Common.ApiDevices.Avr.JaguarRx)
                {
                    poweron = true; // only for restore from popup on master device
                }
            }

            if (poweron)
            {
                // Only PIC32 and AVR have power-on commands; for other MCU types nothing is sent,
                // but the power-on type is still reset below.
                if (Device.PropertyContainer.McuType == McuType.PIC32)
                {
                    this.PowerOnPICDevice();
                }
                else if (Device.PropertyContainer.McuType == McuType.AVR)
                {
                    this.PowerOnAVRDevice();
                }

                // Resetting the context's power-on type makes later calls in the same workflow
                // skip the power-on; ReadAVRDeviceInfo depends on this when it reaches here.
                wfContext.PowerOnType = WorkflowPowerOn.None;
            }
        }

        /// <summary>
        /// Connects to the device on every call and parses the code as hexadecimal, so "1A" sends
        /// 26; non-hex text throws FormatException and values above FFFF throw OverflowException.
        /// </summary>
        public bool SendCommandGardavexDevice(string _code, bool WithRead = true)
        {
            var daeDevice = this.Device.ConnectGardavexDevice(this.Device.VendorId, this.Device.ProductId, this.Device.ProductString);
            ushort _codeUInt16 = Convert.ToUInt16(_code, 16);
            return daeDevice.AppkeyCode(_codeUInt16, WithRead);
        }

        /// <summary>
        /// Writes one headset setting; the result is true when the read call made after the write
        /// returns bytes, and false for any setting not handled by the switch.
        /// </summary>
        private bool SendCommandSettingGardavex(S600Xv2SettingsInfo.Setting _setting, int value)
        {
            var daeDevice = this.Device.ConnectGardavexDevice(this.Device.VendorId, this.Device.ProductId, this.Device.ProductString);
            bool result = false;
            byte[] commandBytes = null;

            // Settings other than these two send nothing and return false.
            switch (_setting)
            {
                case S600Xv2SettingsInfo.Setting.MicMonitor:
                    commandBytes = daeDevice.SetSideToneLevel(value);
                    Logger.LogInfo("Setting.MicMonitor:" + value);
                    commandBytes = daeDevice.GetSideToneLevel();
                    break;
                case S600Xv2SettingsInfo.Setting.Tones:
                    commandBytes = daeDevice.SetVPLevel(value);
                    Logger.LogInfo("Setting.Tones:" + value);
                    commandBytes = daeDevice.GetSideToneLevel();
                    break;
            }

            if (commandBytes != null)
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Sends the code parsed as hexadecimal and acts on the report: powers on and reconnects
        /// for the app and batch reports, creates a game controller for the HID report, reconnects
        /// for the update report, and does nothing for the others or when no device connects.
        /// </summary>
        public void HandleHeadsetStatus(string _code)
        {
            var daeDevice = this.Device.ConnectGardavexDevice(this.Device.VendorId, this.Device.ProductId, this.Device.ProductString);
            if ( daeDevice != null)
            {
                ushort _codeUInt16 = Convert.ToUInt16(_code, 16);
                switch (daeDevice.AppCommandCode(_codeUInt16))
                {
                    case (int)AppCommandReportCode.READY_FOR_APP:
                    case (int)AppCommandReportCode.READY_FOR_BATCH:
                        // Power on comes first with a one-second wait at progress 0.8, then
                        // reconnect with a two-second wait at progress 1.0; each failure requests
                        // a retry.
                        SendCommandGardavex(DiagHelper.POWER_ON_GARDAVEX, "Device Info Process: SendCommandGardavexDevice DiagHelper.POWER_ON_GARDAVEX Fail", 1000, 0.8f, false);
                        SendCommandGardavex(DiagHelper.RECONNECT_GARDAVEX, "Device Info Process: SendCommandGardavexDevice DiagHelper.RECONNECT_GARDAVEX Fail", 2000, 1.0f, true);
                        break;
                    case (int)AppCommandReportCode.READY_FOR_HID:
                        EliteUSB.Gardavex.GardavexGipManager.Inst.CreateGameController();
                        break;
                    case (int)AppCommandReportCode.GRAPH_UPDATE_STAT:
                        SendCommandGardavex(DiagHelper.RECONNECT_GARDAVEX, "Device Info Process: SendCommandGardavexDevice DiagHelper.RECONNECT_GARDAVEX Fail", 2000, 1.0f, true);
                        break;
                    case (int)AppCommandReportCode.READY_FOR_OTA:
                        break;
                    case (int)AppCommandReportCode.PLAYBACK_STAT:
                        break;
                }
            }
        }



    }
}
