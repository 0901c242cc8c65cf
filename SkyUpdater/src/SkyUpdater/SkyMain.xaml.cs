/*
 * Runs a hidden WPF window that updates a USB accessory's firmware through native
 * AccessoryManager.dll calls and a queued state machine. Native admin, status and response
 * callbacks, and the two button handlers, turn into tagged events on a BlockingCollection that one
 * background thread drains; each event picks the next state and one action. The actions read
 * accessory status, request firmware info, write the firmware, parameters and data images in that
 * order into the app set that is not current, and then start that set. Firmware info and progress
 * text pass from the callbacks to the worker through FwInfoStore. The process ends itself after
 * eight idle seconds, on a not-ready accessory, or on a reset before the new firmware is started.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Threading;
using System.Collections.Concurrent;
using System.Diagnostics;

using Accessory_XFace;

namespace SkyUpdater
{
    public partial class SkyMain : Window
    {
        /// <summary>
        /// Used by the constructor, which registers receivedResponse with it, and by delResp, whose
        /// target is its onResponse_Event.
        /// </summary>
        static AccessoryXFace xface = new AccessoryXFace();

        /// <summary>
        /// Created during static initialization, before the window constructor runs, so its worker
        /// thread and the eight-second idle timeout start at that point.
        /// </summary>
        private static FwStateMachine fwStateMachine = new FwStateMachine();

        /// <summary>
        /// The static callbacks reach instance state only through this reference. The constructor
        /// assigns it again, before any native callback is registered, so that it points at the
        /// window being built.
        /// </summary>
        private static SkyMain mw = Application.Current.Windows.OfType<SkyMain>().FirstOrDefault();
        /// <summary>
        /// Id of the accessory named in the latest admin event; onAdminEvent writes it, and
        /// getAccessoryInfo passes it to the status and firmware-info calls.
        /// </summary>
        private byte currentAccessory;
        private AccInfo accInfo;

        public SkyMain()
        {
            string filename = "C:\\ProgramData\\SelriMex\\Shared\\SkyLog.txt";
            // FileMode.Create truncates the previous run's log. AutoFlush writes each line at
            // once, so the log is complete up to the moment any Environment.Exit call ends the
            // process.
            FileStream fileStream = new FileStream(filename, FileMode.Create);
            StreamWriter streamWriter = new StreamWriter(fileStream) { AutoFlush = true };
            Console.SetOut(streamWriter);
            Console.SetError(streamWriter);

            mw = Application.Current.Windows.OfType<SkyMain>().FirstOrDefault();
            Console.WriteLine("FirstOrDefault()");

            // Initialize the callback to receive responses to commands
            xface.setResponseCallback(receivedResponse);
            Console.WriteLine("xface.setResponseCallback");

            // Initialize the callbacks
            try
            {
                // The callbacks are registered before initMgr is called. A failure here is only
                // logged, and startup carries on.
                initCallbacks(delAdm, delStat, delResp, delPush);
            }
            catch (Exception e)
            {
                Console.WriteLine("InitCallback exception: " + e.ToString());
            }
            Console.WriteLine("initCallbacks");

            InitializeComponent();
            Console.WriteLine("InitializeComponent");

            Hide();

            // Set the VID and PIDs of the devices we can configure
            UInt32[] pids = {S700v2.PidX, S700v2.PidP,
                S700v2.PidQuick7MPPRx, S700v2.PidQuick7MXPWorkBlueRx,
                S700v2.PidQuick7MXPWorkRx };

            // Initialize the communication channel
            connectableUsbIds(S700v2.Vid, pids.Length, pids);

            Console.WriteLine("connectableUsbIds");
            setEnv(Settings.Show, 1);
            initMgr();
            Console.WriteLine("initMgr - 1.2");
        }

        /// <summary>
        /// These delegates are instance fields, so they stay referenced and are not collected while
        /// native code may still call them. Field initializers run before the constructor body, so
        /// the delegates exist when initCallbacks receives them.
        /// </summary>
        private AdminDelegate delAdm = new AdminDelegate(onAdminEvent);
        private StatusDelegate delStat = new StatusDelegate(onStatusEvent);
        /// <summary>
        /// Native responses go to xface.onResponse_Event, not to receivedResponse directly;
        /// receivedResponse was handed to xface through setResponseCallback in the constructor.
        /// </summary>
        private ResponseDelegate delResp = new ResponseDelegate(xface.onResponse_Event);
        private PushDelegate delPush = new PushDelegate(onPushEvent);

        [DllImport("AccessoryManager.dll")]
        static extern void initCallbacks(AdminDelegate adm, StatusDelegate stat, ResponseDelegate resp, PushDelegate push);

        [DllImport("AccessoryManager.dll")]
        static extern void initMgr();

        [DllImport("AccessoryManager.dll")]
        static extern void getFWInfo(byte id);

        [DllImport("AccessoryManager.dll")]
        static extern void setVendorId(UInt32 vid);

        [DllImport("AccessoryManager.dll")]
        static extern void connectableUsbIds(UInt32 vid, Int32 count = 0, UInt32[] pid = null, bool connect = true);

        [DllImport("AccessoryManager.dll")]
        static extern bool setCurrentAccessoryId(byte accId);

        [DllImport("AccessoryManager.dll")]
        static extern void setEnv(Settings p, Int32 val);

        /// <summary>
        /// Returns a pointer that getAccessoryInfo unmarshals as AccInfo.
        /// </summary>
        [DllImport("AccessoryManager.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr getAccessoryStatus(byte id);

        [DllImport("AccessoryManager.dll")]
        static extern void updateImage(UInt32 address, UInt32 imageSize, byte[] image, ImageType type, UInt32 version, UInt32 set);

        [DllImport("AccessoryManager.dll")]
        static extern Status startFirmware(Int32 set);

        /// <summary>
        /// Reads the accessory id as one byte at acc and stores it in mw. For Ready and NotReady
        /// events it also makes that id the native current accessory before the event is queued, so
        /// later status and firmware-info calls query the same accessory.
        /// </summary>
        static private void onAdminEvent(AdminEvent c, Int32 count, IntPtr acc)
        {
            mw.currentAccessory = (byte)Marshal.PtrToStructure(acc, typeof(byte));
            string s_val = string.Format("onAdminEvent called\t{0:G}, {1:G}", c, mw.currentAccessory);
            Console.WriteLine(s_val);
            Trace.WriteLine(s_val);

            if ((c == AdminEvent.AccessoryReady) || (c == AdminEvent.AccessoryNotReady))
            {
                setCurrentAccessoryId(mw.currentAccessory);
            }
            fwStateMachine.handleEvent(c);
        }

        /// <summary>
        /// Erase and update progress arrive as text in str and are stored in FwInfoStore.progress
        /// before the event is queued. The worker reads that shared value later, so it gets the
        /// latest reported text, which a newer event may already have replaced.
        /// </summary>
        static void onStatusEvent(StatusEvent c, String str)
        {
            string s_val = string.Format("onStatusEvent called\t{0:G} with message {1:G}", c, str);
            Console.WriteLine(s_val);
            Trace.WriteLine(s_val);

            if ((c == StatusEvent.EraseProgress) || (c == StatusEvent.UpdateProgress))
            {
                FwInfoStore.progress = str;
            }

            fwStateMachine.handleEvent(c);
        }

        void receivedResponse(string command, Tuple<string, object>[] values, Status stat)
        {
            string s_val = string.Format("receiveResponse called\t{0:G}", command);
            Console.WriteLine(s_val);
            Trace.WriteLine(s_val);

            // Only FWInfo is parsed. Its six values are read by position: tech, set 0 valid, set 1
            // valid, current set, next set, app active. The values array must keep this order, and
            // a value that Convert cannot turn into the target type throws.
            if (command == "FWInfo")
            {
                FwInfoStore.FwTech = Convert.ToByte(values[0].Item2);
                FwInfoStore.SetZeroValid = Convert.ToBoolean(values[1].Item2);
                FwInfoStore.SetOneValid = Convert.ToBoolean(values[2].Item2);
                FwInfoStore.CurrentFWSet = Convert.ToByte(values[3].Item2);
                FwInfoStore.NextFWSet = Convert.ToByte(values[4].Item2);
                FwInfoStore.AppActive = Convert.ToBoolean(values[5].Item2);
                Console.WriteLine("Firmware Info Stored:\n\tFWTech {0:G}\n\tsetZeroValid {1:G}\n\tsetOneValid {2:G}\n\tcurrentFWSet {3:G}\n\tnextFWSet {4:G}\n\tappActive {5:G}",
                    FwInfoStore.FwTech, FwInfoStore.SetZeroValid, FwInfoStore.SetOneValid, FwInfoStore.CurrentFWSet, FwInfoStore.NextFWSet, FwInfoStore.AppActive);
                // The event is queued only after all six fields are stored, so the worker sees the
                // new CurrentFWSet when it handles the event.
                fwStateMachine.handleEvent(CommandEvent.CommandFwInfoReceived);
            }
            else
            {
                Console.WriteLine("Unknown Command - not parsed.");
            }
        }

        /// <summary>
        /// Push events are only logged; they do not reach the state machine.
        /// </summary>
        static private void onPushEvent(Op act, String command, Int32 count, IntPtr v, Status stat)
        {
            Console.WriteLine("onPushEvent called.");
            Trace.WriteLine("onPushEvent called.");
        }

        /// <summary>
        /// Runs on the state-machine thread through performAction. It copies the native status
        /// struct for mw.currentAccessory into mw.accInfo and logs the identity strings and both
        /// image maps. It then requests firmware info. The reply arrives as an FWInfo response,
        /// which queues CommandFwInfoReceived and lets the state machine move on.
        /// </summary>
        public static void getAccessoryInfo()
        {
            IntPtr accPtr = getAccessoryStatus(mw.currentAccessory);
            mw.accInfo = Marshal.PtrToStructure<AccInfo>(accPtr);

            Console.WriteLine("Accessory Info:\n\tManufacturer\t{0:G}\n\tName\t\t\t{1:G}\n\tModel Number\t{2:G}\n\tSerial Number\t{3:G}\n\tHardware Ver\t{4:G}\n\tFirmware Ver\t{5:G}\n\tFramework Ver\t{6:G}\n",
                mw.accInfo.manufacturer, mw.accInfo.name, mw.accInfo.modelNumber,
                mw.accInfo.serialNumber, mw.accInfo.hardwareRev, mw.accInfo.firmwareRev, mw.accInfo.frameworkRev);

            // Addresses and versions are printed in hex, and each size is logged multiplied by 4
            // next to a K label.
            Console.WriteLine("Accessory Maps:\n\tAppSet 0:\n\t\tD: Addr: {0:X}\tSize: {1:G} K\t Ver: {2:X}\n\t\tP: Addr: {3:X}\tSize: {4:G} K\t Ver: {5:X}\n\t\tF: Addr: {6:X}\tSize: {7:G} K\t Ver: {8:X}\n\tAppSet 1:\n\t\tD: Addr: {9:X}\tSize: {10:G} K\t Ver: {11:X}\n\t\tP: Addr: {12:X}\tSize: {13:G} K\t Ver: {14:X}\n\t\tF: Addr: {15:X}\tSize: {16:G} K\t Ver: {17:X}\n\t",
                mw.accInfo.imageMap0.dataAddress, mw.accInfo.imageMap0.dataSize*4, mw.accInfo.imageMap0.dataVersion,
                mw.accInfo.imageMap0.paramsAddress, mw.accInfo.imageMap0.paramsSize*4, mw.accInfo.imageMap0.paramsVersion,
                mw.accInfo.imageMap0.firmwareAddress, mw.accInfo.imageMap0.firmwareSize*4, mw.accInfo.imageMap0.firmwareVersion,
                mw.accInfo.imageMap1.dataAddress, mw.accInfo.imageMap1.dataSize*4, mw.accInfo.imageMap1.dataVersion,
                mw.accInfo.imageMap1.paramsAddress, mw.accInfo.imageMap1.paramsSize*4, mw.accInfo.imageMap1.paramsVersion,
                mw.accInfo.imageMap1.firmwareAddress, mw.accInfo.imageMap1.firmwareSize*4, mw.accInfo.imageMap1.firmwareVersion);
            
            getFWInfo(mw.currentAccessory);
        }

        /// <summary>
        /// Read can return fewer bytes than requested, so the loop keeps filling the rest of the
        /// buffer until Read returns 0. The length is cast to Int32. The stream is closed in
        /// finally even when a read throws; a missing file throws from the FileStream constructor
        /// before the try is entered.
        /// </summary>
        public static byte[] readFile(string filePath)
        {
            byte[] buffer;
            FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            try
            {
                Int32 length = (Int32)fileStream.Length;
                buffer = new byte[length];
                Int32 count;
                Int32 sum = 0;

                while ((count = fileStream.Read(buffer, sum, length - sum)) > 0)
                {
                    sum += count;
                }
            }
            finally
            {
                fileStream.Close();
            }

            return buffer;
        }

        /// <summary>
        /// Writes into the app set that is not current: appset = (CurrentFWSet + 1) % 2, so set 0
        /// gives 1 and set 1 gives 0. The address comes from row appset of S700v2.addrs, with
        /// column 0 for parameters, 1 for firmware and 2 for data. updateImage then receives the
        /// whole file, its byte length, the section type, the version and the set.
        /// </summary>
        public static void programFirmware(string filename, ImageType section, UInt32 version)
        {
            UInt32 section_addr = 0;
            Byte appset = (Byte)((FwInfoStore.CurrentFWSet + 1) % 2);
            switch (section)
            {
                case ImageType.Parameters:
                    section_addr = S700v2.addrs[appset, 0];
                    break;
                case ImageType.Data:
                    section_addr = S700v2.addrs[appset, 2];
                    break;
                case ImageType.Firmware:
                    section_addr = S700v2.addrs[appset, 1];
                    break;
                default:
                    Console.WriteLine("Error:  Section is not defined.");
                    break;
            }
            Byte[] image = readFile(filename);
            UInt32 length = (UInt32)image.Length;

            Console.WriteLine("updateImage section_addr:{0:X} length:{1:X} section:{2:G} filename:{3:G} version:{4:X}, appset:{5:X}",
                section_addr, length, section, filename, version, appset);
            updateImage(section_addr, length, image, section, version, appset);
        }

        /// <summary>
        /// Uses the same other-set formula as programFirmware. It runs after a fresh FWInfo reply
        /// has refreshed CurrentFWSet, so if the accessory still reports set 0, set 1, the one just
        /// programmed, is started.
        /// </summary>
        public static void startTheFirmware()
        {
            Int32 appset = (Byte)((FwInfoStore.CurrentFWSet + 1) % 2);
            Console.WriteLine("*** Switch to firmware in AppSet {0:G} ***", appset);

            Status stat = startFirmware(appset);
            Console.WriteLine("Start Firmware return status is {0:G}", stat);
        }


        /// <summary>
        /// Both buttons only queue an event. The worker handles it, and it is acted on only in
        /// states that list it.
        /// </summary>
        private void GetAccessoryInfo_Click(object sender, RoutedEventArgs e)
        {
            fwStateMachine.handleEvent(CommandEvent.CommandGetAccessoryInfo);
        }

        private void StartProgramming_Click(object sender, RoutedEventArgs e)
        {
            fwStateMachine.handleEvent(CommandEvent.CommandStartProgramming);
        }

        /// <summary>
        /// AutoUpdate starts true and gates only the automatic start that follows firmware info;
        /// the Start Programming event works either way.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("Enable Auto Update.");
            FwStateMachine.AutoUpdate = true;
        }

        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("Disable Auto Update.");
            FwStateMachine.AutoUpdate = false;
        }

        /// <summary>
        /// Parses dotted text as three hex bytes packed as major&lt;&lt;16 | minor&lt;&lt;8 |
        /// build; for example, "1.2.A" gives 0x0001020A. Text with fewer than three parts throws
        /// IndexOutOfRangeException, and a part above FF throws OverflowException from
        /// Convert.ToByte.
        /// </summary>
        private UInt32 GetVersion(string version)
        {
            string[] split = version.Split('.');
            UInt32 major = Convert.ToByte(split[0],16);
            UInt32 minor = Convert.ToByte(split[1],16);
            UInt32 bld = Convert.ToByte(split[2],16);

            return (major<<16 | minor<<8 | bld);
        }
    }


    /// <summary>
    /// Serializes all events through one queue and one worker thread, so transitions and actions
    /// run one at a time in arrival order. The public handleEvent overloads only enqueue and can be
    /// called from native callbacks or the UI thread.
    /// </summary>
    internal class FwStateMachine
    {
        /// <summary>
        /// Unbounded, thread-safe queue that the callbacks and the button handlers fill and that
        /// processEvents alone drains.
        /// </summary>
        private static BlockingCollection<FwSmEvent> eventQueue = new BlockingCollection<FwSmEvent>();
        private static FwSmState currState;

        /// <summary>
        /// Written by the UI thread through the check box and read by the worker.
        /// </summary>
        public static bool AutoUpdate { get; set; } = true;
        /// <summary>
        /// Goes from 0 to 1 on the first automatic update, and nothing in this class resets it, so
        /// automatic programming happens at most once per process.
        /// </summary>
        public static byte AutoUpdateCount { get; set; } = 0;
        /// <summary>
        /// Set to 1 once the new firmware has been started, so a later reset action no longer exits
        /// with 101 and the idle timeout ends the process with 0 instead.
        /// </summary>
        public static int shutdownFlag = 0;

        /// <summary>
        /// The thread is a background thread, so it does not keep the process alive on its own.
        /// </summary>
        public FwStateMachine()
        {
            Console.WriteLine("FWSM: Starting the PROCESS_EVENTS thread.");
            currState = FwSmState.StateNotReady;

            Thread thread = new Thread(new ThreadStart(this.processEvents));
            Console.WriteLine("FWSM: Starting the PROCESS_EVENTS thread. {0:G}", thread.Name);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Each dequeued event goes through the private static overload, which chooses a state and
        /// an action, and performAction then carries that action out on this same thread. The idle
        /// exit code is 0 and can happen before any accessory appears.
        /// </summary>
        void processEvents()
        {
            FwSmEvent evt;
            // Grab an event to handle and then perform the event.
            // If the queue stays empty for 8 seconds the updater terminates.
            while (eventQueue.TryTake(out evt, 8000))
            {
                Console.WriteLine("FWSM: EVENT QUEUE dequeue: " + evt);
                performAction(handleEvent(evt));
            }

            // We timed-out waiting for another event.
            Environment.Exit(0);
        }

        // AdminEvents are simply converted to our event and put in the queue
        public FwSmAction handleEvent(AdminEvent evt)
        {
            // Tag the event with the admin event bit
            FwSmEvent newEvt = (FwSmEvent)((Int32)EventCategory.AdminCategory | (Int32)evt);
            // Add does not block on an unbounded queue. The real transition and action are chosen
            // later on the worker, so callers always get ActionNone back.
            eventQueue.Add(newEvt);

            return FwSmAction.ActionNone;
        }

        // StatusEvents are simply converted to our event and put in the queue
        public FwSmAction handleEvent(StatusEvent evt)
        {
            // Tag the event with the status event bit
            FwSmEvent newEvt = (FwSmEvent)((Int32)EventCategory.StatusCategory | (Int32)evt);
            eventQueue.Add(newEvt);

            return FwSmAction.ActionNone;
        }

        // CommandEvents are simply converted to our event and put in the queue
        public FwSmAction handleEvent(CommandEvent evt)
        {
            // Tag the event with the command event bit
            FwSmEvent newEvt = (FwSmEvent)((Int32)EventCategory.CommandCategory | (Int32)evt);
            eventQueue.Add(newEvt);

            return FwSmAction.ActionNone;
        }

        /// <summary>
        /// Transition table: given currState and a tagged event, it may change currState and
        /// returns one action for performAction. Events not listed for the current state are logged
        /// and return ActionNone. The only side effect beyond logging and state is Environment.Exit
        /// on a not-ready accessory.
        /// </summary>
        private static FwSmAction handleEvent(FwSmEvent evt)
        {
            FwSmAction action = FwSmAction.ActionNone;

            switch (currState)
            {
                // Connected only logs. Ready moves to AccessoryReady and fetches status, which
                // leads to a firmware-info reply. NotReady ends the process with exit code 100,
                // and Disconnected resets.
                case FwSmState.StateNotReady:
                    Console.WriteLine("FWSM: State: {0:G}", currState);
                    switch (evt)
                    {
                        case FwSmEvent.EventAccessoryConnected:
                            Console.WriteLine("FWSM: Accessory Connected.");
                            break;
                        case FwSmEvent.EventAccessoryDisconnected:
                            Console.WriteLine("FWSM: Accessory Disconnected.");
                            action = FwSmAction.ActionResetStateMachine;
                            break;
                        case FwSmEvent.EventAccessoryReady:
                            Console.WriteLine("FWSM: Accessory Ready.");
                            currState = FwSmState.StateAccessoryReady;
                            action = FwSmAction.ActionGetAccessoryStatus;
                            break;
                        case FwSmEvent.EventAccessoryNotReady:
                            Console.WriteLine("FWSM: Accessory Not Ready.");
                            Environment.Exit(100);
                            action = FwSmAction.ActionGetAccessoryStatus;
                            break;
                        default:
                            Console.WriteLine("FWSM: Event not processed in Not Ready state {0:G}", evt);
                            break;
                    }
                    break;
                case FwSmState.StateAccessoryReady:
                    Console.WriteLine("FWSM: State: {0:G}", currState);
                    switch (evt)
                    {
                        case FwSmEvent.EventFwInfoReceived:
                            Console.WriteLine("FWSM: Firmware Info Received");
                            // A later Ready and FWInfo sequence, such as the one after the final
                            // start, does not reprogram, because the count is already 1.
                            if (AutoUpdate && AutoUpdateCount == 0) // Added update only once.
                            {
                                AutoUpdateCount++;
                                currState = FwSmState.StateProgrammingFirmware;
                                action = FwSmAction.ActionProgramFirmware;
                            }
                            else 
                            {
                                Console.WriteLine("Auto Update is disabled so ignoring the FwInfo event.");
                            }
                            break;
                        case FwSmEvent.EventAccessoryDisconnected:
                            Console.WriteLine("FWSM: Accessory Disconnected.");
                            action = FwSmAction.ActionResetStateMachine;
                            break;
                        // A manual start skips the AutoUpdate and AutoUpdateCount checks and does
                        // not increase the count.
                        case FwSmEvent.EventStartProgramming:
                            Console.WriteLine("FWSM: Start Programming.");
                            currState = FwSmState.StateProgrammingFirmware;
                            action = FwSmAction.ActionProgramFirmware;
                            break;
                        // Re-reads status. The FWInfo reply that follows can still start an
                        // automatic update if none has run yet.
                        case FwSmEvent.EventGetAccessoryInfo:
                            Console.WriteLine("FWSM: Get AccessoryInfo.");
                            action = FwSmAction.ActionGetAccessoryStatus;
                            break;
                        // As in NotReady, this ends the process with exit code 100.
                        case FwSmEvent.EventAccessoryNotReady:
                            Console.WriteLine("FWSM: Accessory Not Ready.");
                            Environment.Exit(100);
                            action = FwSmAction.ActionGetAccessoryStatus;
                            break;
                        default:
                            Console.WriteLine("FWSM: Event not processed in Accessory Ready state {0:G}", evt);
                            break;
                    }
                    break;
                case FwSmState.StateProgrammingFirmware:
                    Console.WriteLine("FWSM: State {0:G}", currState);
                    switch (evt)
                    {
                        // Progress through the three images goes forward only on CommitConfig.
                        case FwSmEvent.EventStatusImageWriteError:
                        // Any of these errors leads to a reset, which exits with 101 because
                        // shutdownFlag is still 0 while programming.
                        case FwSmEvent.EventStatusImageUpdateError:
                        case FwSmEvent.EventStatusImageVerifyError:
                        case FwSmEvent.EventStatusImageUpdateInterrupted:
                        case FwSmEvent.EventStatusIncompleteImageUpdate:
                            Console.WriteLine("FWSM: Error occured in the update process.");
                            action = FwSmAction.ActionResetStateMachine;
                            break;
                        case FwSmEvent.EventStatusEraseProgress:
                            action = FwSmAction.ActionUpdateEraseProgress;
                            break;
                        case FwSmEvent.EventStatusUpdateProgress:
                            action = FwSmAction.ActionUpdateWriteProgress;
                            break;
                        // These events are logged and answered with ActionIgnore, and the state
                        // stays the same.
                        case FwSmEvent.EventStatusImageUpdateComplete:
                        case FwSmEvent.EventStatusMessage:
                        case FwSmEvent.EventStatusImageUpdatePreparing:
                        case FwSmEvent.EventStatusImageCommit:
                            Console.WriteLine("FWSM: Ok Programming Status {0:G}", evt);
                            action = FwSmAction.ActionIgnore;
                            break;
                        // The first CommitConfig marks the firmware image as done, and the
                        // parameters image is written next.
                        case FwSmEvent.EventStatusCommitConfig:
                            Console.WriteLine("FWSM: Start Programming Parameters.");
                            currState = FwSmState.StateProgrammingParameters;
                            action = FwSmAction.ActionProgramParameters;
                            break;
                        case FwSmEvent.EventAccessoryDisconnected:
                            Console.WriteLine("FWSM: Accessory Disconnected.");
                            action = FwSmAction.ActionResetStateMachine;
                            break;
                        default:
                            Console.WriteLine("FWSM: Event not processed in Programming Firmware state {0:G}", evt);
                            break;
                    }
                    break;
                case FwSmState.StateProgrammingParameters:
                    Console.WriteLine("FWSM: State {0:G}", currState);
                    switch (evt)
                    {
                        case FwSmEvent.EventStatusImageWriteError:
                        case FwSmEvent.EventStatusImageUpdateError:
                        case FwSmEvent.EventStatusImageVerifyError:
                        case FwSmEvent.EventStatusImageUpdateInterrupted:
                        case FwSmEvent.EventStatusIncompleteImageUpdate:
                            Console.WriteLine("FWSM: Error occured in the update process.");
                            action = FwSmAction.ActionResetStateMachine;
                            break;
                        case FwSmEvent.EventStatusEraseProgress:
                            action = FwSmAction.ActionUpdateEraseProgress;
                            break;
                        case FwSmEvent.EventStatusUpdateProgress:
                            action = FwSmAction.ActionUpdateWriteProgress;
                            break;
                        case FwSmEvent.EventStatusImageUpdateComplete:
                        case FwSmEvent.EventStatusMessage:
                        case FwSmEvent.EventStatusImageUpdatePreparing:
                        case FwSmEvent.EventStatusImageCommit:
                            Console.WriteLine("FWSM: Ok Programming Status {0:G}", evt);
                            action = FwSmAction.ActionIgnore;
                            break;
                        // The second CommitConfig marks the parameters as done, and the data image
                        // is written next.
                        case FwSmEvent.EventStatusCommitConfig:
                            Console.WriteLine("FWSM: Start Programming Data.");
                            currState = FwSmState.StateProgrammingData;
                            action = FwSmAction.ActionProgramData;
                            break;
                        case FwSmEvent.EventAccessoryDisconnected:
                            Console.WriteLine("FWSM: Accessory Disconnected.");
                            action = FwSmAction.ActionResetStateMachine;
                            break;
                        default:
                            Console.WriteLine("FWSM: Event not processed in Programming Parameters state {0:G}", evt);
                            break;
                    }
                    break;
                case FwSmState.StateProgrammingData:
                    Console.WriteLine("FWSM: State {0:G}", currState);
                    switch (evt)
                    {
                        case FwSmEvent.EventStatusImageWriteError:
                        case FwSmEvent.EventStatusImageUpdateError:
                        case FwSmEvent.EventStatusImageVerifyError:
                        case FwSmEvent.EventStatusImageUpdateInterrupted:
                        case FwSmEvent.EventStatusIncompleteImageUpdate:
                            Console.WriteLine("FWSM: Error occured in the update process.");
                            action = FwSmAction.ActionResetStateMachine;
                            break;
                        case FwSmEvent.EventStatusEraseProgress:
                            action = FwSmAction.ActionUpdateEraseProgress;
                            break;
                        case FwSmEvent.EventStatusUpdateProgress:
                            action = FwSmAction.ActionUpdateWriteProgress;
                            break;
                        case FwSmEvent.EventStatusImageUpdateComplete:
                        case FwSmEvent.EventStatusMessage:
                        case FwSmEvent.EventStatusImageUpdatePreparing:
                        case FwSmEvent.EventStatusImageCommit:
                            Console.WriteLine("FWSM: Ok Programming Status {0:G}", evt);
                            action = FwSmAction.ActionIgnore;
                            break;
                        // After the third CommitConfig nothing starts yet: status and firmware
                        // info are read again so that CurrentFWSet is fresh when
                        // StateSwitchingAppset chooses the set to start.
                        case FwSmEvent.EventStatusCommitConfig:
                            Console.WriteLine("FWSM: Completed all programming steps.");
                            currState = FwSmState.StateSwitchingAppset;
                            action = FwSmAction.ActionGetAccessoryStatus;
                            break;
                        case FwSmEvent.EventAccessoryDisconnected:
                            Console.WriteLine("FWSM: Accessory Disconnected.");
                            action = FwSmAction.ActionResetStateMachine;
                            break;
                        default:
                            Console.WriteLine("FWSM: Event not processed in Programming Data state {0:G}", evt);
                            break;
                    }
                    break;
                case FwSmState.StateSwitchingAppset:
                    Console.WriteLine("FWSM: State {0:G}", currState);
                    switch (evt)
                    {
                        // Only the firmware-info reply is awaited here; it returns the machine to
                        // NotReady and starts the other set. All other events, disconnects
                        // included, are only logged.
                        case FwSmEvent.EventFwInfoReceived:
                            currState = FwSmState.StateNotReady;
                            action = FwSmAction.ActionStartFirmware;
                            break;
                        default:
                            Console.WriteLine("FWSM: Event not processed in Switch to Appset state {0:G}", evt);
                            break;
                    }
                    break;
                default:
                    Console.WriteLine("FWSM: Undefined State.  Should never happen.");
                    break;
            }

            return action;
        }

        /// <summary>
        /// Runs on the worker right after each transition, so native calls such as updateImage,
        /// getFWInfo and startFirmware come from that thread, one event at a time.
        /// </summary>
        private static void performAction(FwSmAction action)
        {
            switch (action)
            {
                case FwSmAction.ActionNone:
                case FwSmAction.ActionIgnore:
                    Console.WriteLine("FWSM: Action Ignore.");
                    break;
                case FwSmAction.ActionGetAccessoryStatus:
                    Console.WriteLine("FWSM: Action Accessory Status.");
                    SkyMain.getAccessoryInfo();
                    break;
                // Returns to NotReady, but unless shutdownFlag is 1 the process exits with 101 at
                // once.
                case FwSmAction.ActionResetStateMachine:
                    Console.WriteLine("FWSM: Action Reset StateMachine.");
                    currState = FwSmState.StateNotReady;
                    if (shutdownFlag != 1)
                    {
                        Environment.Exit(101);
                    }
                    break;
                case FwSmAction.ActionProgramData:
                    Console.WriteLine("FWSM: Action Program Data");
                    SkyMain.programFirmware(S700v2.pDataFilename, ImageType.Data, S700v2.Version);
                    break;
                case FwSmAction.ActionProgramParameters:
                    Console.WriteLine("FWSM: Action Program Parameters");
                    SkyMain.programFirmware(S700v2.pParametersFilename, ImageType.Parameters, S700v2.Version);
                    break;
                case FwSmAction.ActionProgramFirmware:
                    Console.WriteLine("FWSM: Action Program Firmware.");
                    SkyMain.programFirmware(S700v2.pFirmwareFilename, ImageType.Firmware, S700v2.Version);
                    break;
                case FwSmAction.ActionUpdateEraseProgress:
                    Console.WriteLine("FWSM: Action Erase Progress {0:G}%", FwInfoStore.progress);
                    progressEvent(action);
                    break;
                case FwSmAction.ActionUpdateWriteProgress:
                    Console.WriteLine("FWSM: Action Write Progress {0:G}%", FwInfoStore.progress);
                    progressEvent(action);
                    break;
                case FwSmAction.ActionStartFirmware:
                    Console.WriteLine("\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n");
                    Console.WriteLine("FWSM: Action Start Firmware.");
                    SkyMain.startTheFirmware();
                    // Set after startFirmware returns, so later reset actions no longer end the
                    // process with 101.
                    shutdownFlag = 1;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps the stored 0 to 100 progress text onto one overall figure for the three images.
        /// Each stage gets a 33-point band (firmware 0, parameters 33, data 66): erase fills 0 to
        /// 16 of the band and write fills 17 to 33. For example, write progress "60" while
        /// programming parameters gives 60/6 = 10, plus 33, plus 17, so 60. The result is only
        /// logged, and Int32.Parse accepts integer text only.
        /// </summary>
        static void progressEvent(FwSmAction action)
        {
            Int32 progress = Int32.Parse(FwInfoStore.progress) / 6;

            if (currState == FwSmState.StateProgrammingFirmware)
            {
                progress += 0;
            }
            else if (currState == FwSmState.StateProgrammingParameters)
            {
                progress += 33;
            }
            else if (currState == FwSmState.StateProgrammingData)
            {
                progress += 66;
            }

            if (action == FwSmAction.ActionUpdateEraseProgress)
            {
                progress += 0;
            }
            else if (action == FwSmAction.ActionUpdateWriteProgress)
            {
                progress += 17;
            }

            Console.WriteLine("Total Progress: " + progress.ToString());
        }
    }
}
