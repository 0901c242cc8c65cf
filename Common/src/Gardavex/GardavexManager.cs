/*
 * Drives firmware update, version query and sidetone for a Gardavex device through the native
 * LibControl API, as one shared instance exposed by Inst. InitConnection must run first: it picks
 * headset or dongle mode, initializes the library and registers two native callbacks, which only
 * enqueue results under mLock. A worker thread takes one item at a time, DFU results first, and
 * posts it to the WPF dispatcher. There, handlers turn status codes into calls on the public
 * delegate fields and the firmware version event. Requests return at once, and their outcomes
 * arrive only through that path.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Common.Gardavex.Utility;
using Common.DTO;
using Common.Workflow;

namespace Common.Gardavex
{
    /// <summary>
    /// Wraps the native Gardavex library through LibControl; results arrive on native callbacks, are
    /// queued, and are handed to the WPF dispatcher by one worker thread.
    /// </summary>
    public class GardavexManager
    {
        private WorkflowContext wfContext;
        /// <summary>
        /// Callers assign these delegate fields; the handlers check each one for null before
        /// calling it, so an unassigned field just drops that result.
        /// </summary>
        public DeviceInfoResponseStatus deviceInfo;
        public DfuResponseStatus deviceInfoResponseStatus;
        public DeviceInfoResponseSidetoneLevel sidetoneLevel;
        public DfuResponseStatus dfuInfoResponseStatus;
        public DfuResponseProgress dfuProgress;

        /// <summary>
        /// Accepted range for sidetone levels reported back. A reading outside -40..24 is dropped
        /// without notifying anyone, and SetSidetoneLevel does not apply this range.
        /// </summary>
        const double MIN_SIDE_TONE = -40;
        const double MAX_SIDE_TONE = 24;

        public event EventHandler ResponseFirmwareVersionCompleted;
        /// <summary>
        /// Calls the event synchronously, with the parsed VersionInfo as sender rather than this
        /// manager; the caller checks for subscribers first.
        /// </summary>
        public async Task RaiseFirmwareVersionEvent(object o, EventArgs e)
        {
            ResponseFirmwareVersionCompleted(o, e);
        }

        /// <summary>
        /// Native callback threads fill these queues and updateMsg drains them; every Enqueue and
        /// Dequeue takes mLock.
        /// </summary>
        private Queue<MsgInfo> resultDfuQueue = new Queue<MsgInfo>();
		private Queue<ResultInfo> resultDeviceInfoQueue = new Queue<ResultInfo>();

        /// <summary>
        /// progress is a 0..1 fraction, isUpdate is set on DFU success and cleared by the next FOTA
        /// info success, and isRunning keeps the worker loop alive.
        /// </summary>
        private float progress = 0;
        private bool isUpdate = false;
        private bool isRunning = false;

        private object mLock = new object();

        public GardavexManager()
        {

        }

        /// <summary>
        /// Shared instance, created once by the static initializer of _instance.
        /// </summary>
        public static GardavexManager Inst
        {
            get { return _instance; }
        }

        #region Initialize

        /// <summary>
        /// If the library reports no connected type, this does a first-time initialize; otherwise
        /// it hands off to InitConnectForUpdating, which closes and reopens with the new type. It
        /// returns true only when initialize returns a positive value, and only then are the
        /// callbacks registered and the worker started.
        /// </summary>
        public bool InitConnection(int vendorId, int productId, bool isHeadset, WorkflowContext wfCtx)
        {
            wfContext = wfCtx;
            Logger.LogInfo("[GardavexManager] InitConnection : " + productId);
            ushort actualVendorId = 0;
            ushort actualProductId = 0;
            var actualDeviceType = isHeadset ? GardavexDeviceType.HEADSET : GardavexDeviceType.DONGLE;
            var currentDeviceType = (GardavexDeviceType)LibControl.getConnectedDeviceType();

            try
            {
                // Formats the ID as four-digit hex and parses it back, so 0x171D gives "171D" and
                // then 5917 again. If this throws, the IDs stay 0 and initialize still runs with
                // them.
                actualVendorId = (ushort)Convert.ToInt32(vendorId.ToString("X4"), 16);
                actualProductId = (ushort)Convert.ToInt32(productId.ToString("X4"), 16);
            }
            catch
            {
                Logger.LogError("Failed to convert vendorID and productId");
            }

            if (currentDeviceType == GardavexDeviceType.UNKNOWN)
            {
                // The device type is set before initialize is called.
                LibControl.setConnectedDeviceType((byte)actualDeviceType);

                var initializeResult = LibControl.initialize(actualVendorId, actualProductId);

                if (initializeResult > 0)
                {
                    registerDfuResultCallback();
                    return true;
                }
                return false;
            }
            else
            {
                return InitConnectForUpdating(vendorId, productId, isHeadset);
            }
        }

        /// <summary>
        /// Reopens an already open connection with the given type and IDs. It returns false without
        /// touching the library when nothing is connected, and unlike InitConnection it does not
        /// update wfContext.
        /// </summary>
        public bool InitConnectForUpdating(int vendorId, int productId, bool isHeadset)
        {
            ushort actualVendorId = 0;
            ushort actualProductId = 0;

            try
            {
                actualVendorId = (ushort)Convert.ToInt32(vendorId.ToString("X4"), 16);
                actualProductId = (ushort)Convert.ToInt32(productId.ToString("X4"), 16);
            }
            catch
            {
                Logger.LogError("Failed to convert vendorID and productId");
            }

            var actualDeviceType = isHeadset ? GardavexDeviceType.HEADSET : GardavexDeviceType.DONGLE;
            var currentDeviceType = (GardavexDeviceType)LibControl.getConnectedDeviceType();

            if (currentDeviceType == GardavexDeviceType.UNKNOWN)
                return false;
            
            // Closes first so initialize starts from a closed library; the type is then set as in
            // the first-time path.
            LibControl.close();
            LibControl.setConnectedDeviceType((byte)actualDeviceType);

            var initializeResult = LibControl.initialize(actualVendorId, actualProductId);

            if (initializeResult > 0)
            {
                registerDfuResultCallback();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Closes only when the library reports a connected type, and the worker thread is left
        /// running.
        /// </summary>
        public void CloseConnection()
        {
            var currentDeviceType = (GardavexDeviceType)LibControl.getConnectedDeviceType();
            if (currentDeviceType != GardavexDeviceType.UNKNOWN)
            {
                LibControl.close();
            }
        }

        #endregion Initialize

        /// <summary>
        /// Returns at once; any reply reaches this class only through the registered callbacks and
        /// is handled on the dispatcher.
        /// </summary>
        public void GetVersionInfo()
        {
            LibControl.requestDFUInfo();
        }

        /// <summary>
        /// Passes the literal 20 as the battery level, the agent file path and an empty partner
        /// path before starting the transfer, then resets progress. Progress and completion are
        /// handled in DfuInfoStatusCodeResponseAsync.
        /// </summary>
        public void StartUpdateFirmware(string filePath)
        {
            LibControl.setBatteryLevel(20);
            LibControl.setDfuAgentFilepath(filePath);
            LibControl.setDfuPartnerFilepath("");
            LibControl.startDataTransfer();

            progress = 0;
        }

        public void ApplyNewFirmware()
        {
            // Passes 20, the same literal used for setBatteryLevel in StartUpdateFirmware.
            LibControl.applyNewFirmware(20);
        }



        public void SetSidetoneLevel(int level)
        {
            // The level is passed straight through, with no check against MIN_SIDE_TONE and
            // MAX_SIDE_TONE.
            LibControl.SetSidetoneLevel(level);
        }

        public void GetSidetoneLevel()
        {
            // A reply, if any, arrives through the device-info callback and is reported through
            // sidetoneLevel.
            LibControl.GetSidetoneLevel();
        }


        #region Callback

        /// <summary>
        /// Static fields keep these delegates reachable while native code holds them; a delegate
        /// referenced only by native code can be reclaimed by the garbage collector.
        /// </summary>
        static private LibControl.SDK_ResultCallback dfuResultCallback;
		static private LibControl.SDK_ApiResultCallback deviceInfoResultCallback;

        /// <summary>
        /// Replaces both callbacks and then restarts the worker, which also clears both queues.
        /// </summary>
        private void registerDfuResultCallback()
        {
            dfuResultCallback = new LibControl.SDK_ResultCallback(updateResultDfu);
            LibControl.registerUpdateResultCallback(dfuResultCallback);

            deviceInfoResultCallback = new LibControl.SDK_ApiResultCallback(updateResultDeviceInfo);
            LibControl.registerUpdateApiResultCallback(deviceInfoResultCallback);

            StartMsgThread();
        }

        Thread mMsgProcessThread;
        private void StartMsgThread()
        {
            // Stops any earlier worker before clearing, so no old thread is dequeuing while the
            // queues are reset.
            StopMsgThread();

            resultDfuQueue.Clear();
			resultDeviceInfoQueue.Clear();

            isRunning = true;

            mMsgProcessThread = new Thread(updateMsg);
            mMsgProcessThread.Start();
        }

        /// <summary>
        /// Clears isRunning, aborts the thread and waits up to 1000 ms for it. Any exception is
        /// swallowed, and the field is set to null either way.
        /// </summary>
        public void StopMsgThread()
        {
            try
            {
                if (mMsgProcessThread != null)
                {
                    lock (mMsgProcessThread)
                    {
                        if (mMsgProcessThread != null)
                        {
                            isRunning = false;
                            mMsgProcessThread.Abort();
                            mMsgProcessThread.Join(1000);//watting for 1sec
                        }
                    }
                }
            }
            catch (Exception)
            {
                //Ignore ex
            }

            mMsgProcessThread = null;
        }

        /// <summary>
        /// Runs on a native callback thread and only copies and enqueues the values, leaving UI
        /// work for the dispatcher.
        /// </summary>
        private void updateResultDfu(int statusCode, int msgID, string msg)
        {
            lock (mLock)
            {
                var msgInfo = new MsgInfo();
                msgInfo.statusCode = statusCode;
                msgInfo.msgID = msgID;
                msgInfo.msg = msg;

                resultDfuQueue.Enqueue(msgInfo);
            }
        }

        private void updateResultDeviceInfo(LibControl.Result result)
        {
            lock (mLock)
            {
                var resultInfo = new ResultInfo();
                resultInfo.statusCode = (StatusCode)result.statusCode;
                resultInfo.msgID = (MessageID)result.msgID;
                resultInfo.data1 = result.extra1;
                resultInfo.data2 = result.extra2;
                // extra3 is a char array; building a string and trimming '\0' from both ends turns
                // an all-NUL buffer into an empty string.
                resultInfo.data3 = new string(result.extra3).Trim('\0');

                resultDeviceInfoQueue.Enqueue(resultInfo);
            }
        }

        /// <summary>
        /// Each pass dequeues at most one item, DFU first, so device-info results wait while DFU
        /// results are pending. The handler is posted with BeginInvoke at Background priority and
        /// is not awaited, so the loop keeps draining.
        /// </summary>
        private void updateMsg()
        {
            while (isRunning)
            {
                // Goes straight to the next pass, without waiting, when both queues are empty.
                if (resultDfuQueue.Count == 0 && resultDeviceInfoQueue.Count == 0) continue;

                // Declared inside the loop so each posted lambda captures its own item; the local
                // deviceInfo hides the field of the same name within this method.
                MsgInfo dfuInfo = null;

                ResultInfo deviceInfo = null;

                lock (mLock)
                {
                    if (resultDfuQueue.Count > 0)
                    {
                        dfuInfo = resultDfuQueue.Dequeue();
                    }
                    else if(resultDeviceInfoQueue.Count > 0)
                    {
                        deviceInfo = resultDeviceInfoQueue.Dequeue();
                    }
                }

                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(async () =>
                {
                    if (dfuInfo != null)
                    {
                        await DfuInfoStatusCodeResponseAsync(dfuInfo);
                    }
                    else if (deviceInfo != null)
                    {
                        DeviceInfoStatusCodeResponse(deviceInfo);
                    }
                }));
            }
        }




        private async Task DfuInfoStatusCodeResponseAsync(MsgInfo info)
        {
            // statusCode and msgID are plain ints here, so each case compares against an enum
            // value cast to int.
            switch (info.statusCode)
            {
                case (int)StatusCode.STATUS_UNKNOWN:
                case (int)StatusCode.STATUS_TIMEOUT:
                case (int)StatusCode.STATUS_CANCEL:
                case (int)StatusCode.STATUS_FAIL:
                    // All four failure kinds report false, together with the library's message
                    // text.
                    if (dfuInfoResponseStatus != null)
                    {
                        dfuInfoResponseStatus(false, info.msg, info);
                    }
                    break;
                case (int)StatusCode.STATUS_REBOOT:
                    if (dfuInfoResponseStatus != null)
                    {
                        dfuInfoResponseStatus(true, info.msg, info);
                    }
                    break;
                case (int)StatusCode.STATUS_NOTIFY:
                    // Only PROGRESS notifications count, and the text is a percent, so "45"
                    // becomes 0.45. float.Parse uses the current culture and throws on non-numeric
                    // text.
                    if (info.msgID.Equals((int)MessageID.PROGRESS))
                    {
                        var progressString = string.Format("{0}", info.msg);
                        progress = float.Parse(progressString) / 100;
                        if (dfuProgress != null)
                        {
                            dfuProgress(progress);
                        }
                    }
                    break;
                case (int)StatusCode.STATUS_DFU_SUCCESS:
                    // Reports full progress and sets isUpdate, so the next version reply also
                    // confirms success through dfuInfoResponseStatus.
                    if (dfuProgress != null)
                    {
                        dfuProgress(1);
                    }
                    isUpdate = true;
                    if (dfuInfoResponseStatus != null)
                    {
                        dfuInfoResponseStatus(true, info.msg, info);
                    }
                    break;
                case (int)StatusCode.STATUS_SUCCESS:
                    if (info.msgID.Equals((int)MessageID.QUERY_SINGLE_FOTA_INFO) || info.msgID.Equals((int)MessageID.QUERY_DUAL_FOTA_INFO))
                    {
                        var fwVersionFull = info.msg;
                        Logger.LogInfo("[GardavexManager]" + fwVersionFull);
                        var fwVersionSplit = fwVersionFull.Split('.');
                        var deviceFwVersion = new VersionInfo
                        {
                            MajorVersion = int.Parse(fwVersionSplit[0]),
                            MinorVersion = int.Parse(fwVersionSplit[1]),
                            ReleaseVersion = int.Parse(fwVersionSplit[2]),
                            OptionalVersion = int.Parse(fwVersionSplit[3]),
                        };
                        // Consumes the flag set on DFU_SUCCESS, so the confirmation fires once per
                        // update.
                        if (isUpdate)
                        {
                            isUpdate = false;
                            if (dfuInfoResponseStatus != null)
                            {
                                dfuInfoResponseStatus(true, info.msg, info);
                            }
                        }
                        if (ResponseFirmwareVersionCompleted != null)
                        {
                            await RaiseFirmwareVersionEvent(deviceFwVersion, new EventArgs());
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        private void DeviceInfoStatusCodeResponse(ResultInfo info)
        {
            // statusCode and msgID are already enum values here, converted when the result was
            // enqueued.
            switch (info.statusCode)
            {
                case StatusCode.STATUS_UNKNOWN:
                case StatusCode.STATUS_TIMEOUT:
                case StatusCode.STATUS_CANCEL:
                case StatusCode.STATUS_FAIL:
                    // Builds text such as "SIDETONE_LEVEL - busy" from the message ID name and
                    // data3. It omits the ID when it is UNKNOWN, and the separator when either
                    // part is empty.
                    var message = "";
                    if (info.msgID != MessageID.UNKNOWN)
                        message += info.msgID.ToString();
                    if (info.data3.Length != 0)
                        message += (message.Length != 0 ? " - " : "") + info.data3;

                    // Here deviceInfo is the public delegate field, not a local.
                    if (deviceInfo != null)
                    {
                        deviceInfo(false, message, info);
                    }
                    break;
                case StatusCode.STATUS_SUCCESS:
                    if(info.msgID == MessageID.SIDETONE_LEVEL)
                    {
                        // The short cast keeps the low 16 bits of an integer value as a signed
                        // number, so a raw 0xFFF6 becomes -10, which is within range.
                        var level = (short)info.data1;

                        if (level < MIN_SIDE_TONE || level > MAX_SIDE_TONE)
                            return;
                        if (sidetoneLevel != null)
                        {
                            sidetoneLevel(level);
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        #endregion Callback

        /// <summary>
        /// Created during type initialization, before Inst is first read.
        /// </summary>
        private static readonly GardavexManager _instance = new GardavexManager();
    }
}
