/*
 * Pairs a first device with a second device after a firmware update by power-cycling them, sending
 * each a pair-start command and polling both link states until both report paired. The commands
 * depend on each device's MCU type and property container type, so the same sequence drives direct
 * AVR commands, commands bridged through a CNX, commands forwarded to a PIC32 and Ozmo commands.
 * The node finishes at once without pairing when either device lacks the PairAfterFirmwareUpdate
 * flag, when the second device is missing, or when a Raptor and a RaptorTx already report linked.
 * The pairStatusReadFailed field carries a failed status read out of CheckPairingState so that the
 * early check can stop the attempt. Every failed write or read ends the attempt through
 * OnTryAgain.
 */
using System;
using Common;
using Common.Workflow;
using Common.Workflow.Messages;
using Common.Workflow.Nodes;
using Common.ApiDevices.Cnx;
using Common.ApiDevices.TwoPointFive;

namespace Common.Workflow.Nodes
{
    public class PairDevicesProcess : DeviceTolerantMessagingNode
    {
        /// <summary>
        /// MAC context states read from byte 11 of an AVR state reply; CheckPairingState treats
        /// only MacCtxtState_Active as paired.
        /// </summary>
        enum PairDevicesMacCtxtState
        {
            MacCtxtState_Invalid = 0x00,
            MacCtxtState_Active,
            MacCtxtState_Pair,
            MacCtxtState_Search,
            MacCtxtState_Standby,
            MacCtxtState_ReSync,
            MacCtxtState_IScan,
            MacCtxtState_TestMode,
            MacCtxtState_PairCancel,
            MacCtxtState_ActiveSearch,
            MacCtxtState_Reserved,
            MacCtxtState_ActivePair,
            MacCtxtState_SearchViaSynchro,
            MacCtxtState_PairViaSynchro,
        };
        // Linked State for Ozmo devices
        enum PairDevicesOzmoState
        {
            OZML_LINKSTATE_LINKED = 0x0,      // Device IS linked
            OZML_LINKSTATE_PAIRING,            // Device IS NOT linked AND IS IN pairing mode
            OZML_LINKSTATE_NOT_LINKED,      // Device IS NOT linked AND IS NOT IN pairing mode
            OZML_LINKSTATE_QUICK_PAIRING,        // Device IS NOT linked AND IS IN quick-pairing mode
            OZML_LINKSTATE_UNKNOWN
        };
        /// <summary>
        /// CheckPairingState sets this true before each round of status reads and clears it once
        /// both reads succeed, so it stays true only when a read failed and OnTryAgain was already
        /// called.
        /// </summary>
        private bool pairStatusReadFailed;
        /// <span class="code-SummaryComment"><summary></span>
        /// PairDevicesProcess Node
        /// </summary>
        /// <param name="_device">Device (to execute the workflow on)</param>
        /// <param name="_secondDevice">Device to pair with</param>
        /// <param name="tolerance">Classification of data loss allowance</param>
        public PairDevicesProcess(CommonDevice _device, CommonDevice _secondDevice, WorkflowTolerance tolerance = WorkflowTolerance.None, int _length = int.MinValue)
            : base(_device, _secondDevice, tolerance)
        {
        }

        /// <span class="code-SummaryComment"><summary></span>
        /// OnAttemptStarted - Pair the two devices
        /// </summary>
        protected override void OnAttemptStarted()
        {
            // Reset on each attempt because the branches below call CheckPairingState only for a
            // Raptor with a RaptorTx; for any other pair it stays false.
            pairStatusReadFailed = false;
            // None of the first three branches sends a command before finishing.
            if (!Device.PropertyContainer.PairAfterFirmwareUpdate)
            {
                OnProgress(1.0f);
                OnFinished();
            }
            else if (SecondDevice == null || !SecondDevice.PropertyContainer.PairAfterFirmwareUpdate)
            {
                OnProgress(1.0f);
                OnFinished();
            }
            else if (Device.PropertyContainer is Raptor && SecondDevice.PropertyContainer is RaptorTx && CheckPairingState())
            {
                OnProgress(1.0f);
                OnFinished();
            }
            else if (pairStatusReadFailed)
            {
                return;
            }
            else
            {
                // Each stage is separated by a sleep on the calling thread. Power-off goes only to
                // devices of class Headset, with the same AVR power-off command for either device.
                System.Threading.Thread.Sleep(1000);
                OnProgress(0.25f);

                byte[] cmd = DiagHelper.avrApplicationPowerOff();
                if (Device.PropertyContainer.DeviceClass == CommonDeviceClass.Headset)
                {
                    if (WriteThenRead(Device, cmd) == null) { OnTryAgain(new Exception("Pair Process Error: Power Off Fail First Device")); return; }
                }
                if(SecondDevice.PropertyContainer.DeviceClass == CommonDeviceClass.Headset)
                {
                    if (WriteThenRead(SecondDevice, cmd) == null) { OnTryAgain(new Exception("Pair Process Error: Power Off Fail Second Device")); return; }
                }
                System.Threading.Thread.Sleep(1000);
                OnProgress(0.5f);

                // Both devices are powered on whatever their class, each with the command
                // PowerOnCommand picks for it, followed by a three-second wait before pair start.
                cmd = PowerOnCommand(Device);
                if (WriteThenRead(Device, cmd) == null) { OnTryAgain(new Exception("Pair Process Error: Power On Fail First Device")); return; }
                cmd = PowerOnCommand(SecondDevice);
                if (WriteThenRead(SecondDevice, cmd) == null) { OnTryAgain(new Exception("Pair Process Error: Power On Fail Second Device")); return; }

                System.Threading.Thread.Sleep(3000);
                OnProgress(0.75f);

                // Pair start goes to the first device and then the second, each built by
                // PairCommand for its device type.
                cmd = PairCommand(Device);
                if (WriteThenRead(Device, cmd) == null) { OnTryAgain(new Exception("Pair Process Error: Pair Start Fail First Device")); return; }
                cmd = PairCommand(SecondDevice);
                if (WriteThenRead(SecondDevice, cmd) == null) { OnTryAgain(new Exception("Pair Process Error: Pair Start Fail Second Device")); return; }

                System.Threading.Thread.Sleep(1000);

                bool isPaired = false;
                // A false result caused by a read failure has already called OnTryAgain inside
                // CheckPairingState, so a second OnTryAgain with the timeout message follows it.
                isPaired = CheckPairingState();

                if (!isPaired)
                {
                    OnTryAgain(new Exception("Pair Process Error: Pairing Timeout"));
                    return;
                }

                OnProgress(1.0f);
                OnFinished();
            }
        }

        /// <summary>
        /// Polls both devices up to 10 times and sleeps one second before each round, so a false
        /// result from running out of rounds takes about ten seconds. It returns false at once on a
        /// failed read. It returns true as soon as a round finds both mapped states Active, or both
        /// Ozmo states LINKED for a Raptor with a RaptorTx.
        /// </summary>
        private bool CheckPairingState()
        {
            int cnt = 10;
            PairDevicesMacCtxtState firstDeviceAvrMacState = PairDevicesMacCtxtState.MacCtxtState_Invalid;
            PairDevicesMacCtxtState secondDeviceAvrMacState = PairDevicesMacCtxtState.MacCtxtState_Invalid;
            PairDevicesOzmoState firstDeviceOzmoState = PairDevicesOzmoState.OZML_LINKSTATE_LINKED;
            PairDevicesOzmoState secondDeviceOzmoState = PairDevicesOzmoState.OZML_LINKSTATE_LINKED;

            while (cnt-- > 0)
            {
                System.Threading.Thread.Sleep(1000);
                pairStatusReadFailed = true;

                // An AVR device reports a MAC context state directly. A Raptor reports an Ozmo
                // link state, which is folded into Active when LINKED and into Invalid otherwise.
                if (McuType.AVR == Device.PropertyContainer.McuType)
                {
                    byte[] cmd = DiagHelper.avrMacGetMACState(Device);
                    byte[] rsp = WriteThenRead(Device, cmd);
                    if (rsp == null) { OnTryAgain(new Exception("Pair Process Error: Pair Status Read First Device")); return false; }
                    firstDeviceAvrMacState = avrGetMacStateResponse(rsp, Device);
                }
                else if (Device.PropertyContainer is Raptor)
                {
                    byte[] cmd = DiagHelper.ozmoReadCommand(Device);
                    byte[] rsp = WriteThenRead(Device, cmd);
                    if (rsp == null) { OnTryAgain(new Exception("Pair Process Error: Pair Status Read First Device")); return false; }
                    firstDeviceOzmoState = ozmoGetStateResponse(rsp, Device);
                    firstDeviceAvrMacState = firstDeviceOzmoState == PairDevicesOzmoState.OZML_LINKSTATE_LINKED ? PairDevicesMacCtxtState.MacCtxtState_Active : PairDevicesMacCtxtState.MacCtxtState_Invalid;
                }
                else
                    firstDeviceAvrMacState = PairDevicesMacCtxtState.MacCtxtState_Active; //Don't know State

                if (McuType.AVR == SecondDevice.PropertyContainer.McuType)
                {
                    byte[] cmd = DiagHelper.avrMacGetMACState(SecondDevice);
                    byte[] rsp = WriteThenRead(SecondDevice, cmd);
                    if (rsp == null) { OnTryAgain(new Exception("Pair Process Error: Pair Status Read Second Device")); return false; }
                    secondDeviceAvrMacState = avrGetMacStateResponse(rsp, SecondDevice);
                }
                else if (SecondDevice.PropertyContainer is RaptorTx)
                {
                    // For a RaptorTx the Ozmo read command is wrapped in a CNX bridge command,
                    // unlike the direct Ozmo read used for the first device.
                    byte[] cmd = CNXHelper.cnxOzmoBridgeCommand(CNXHelper.CnxAvrBridgeCommandType.AvrTest, DiagHelper.ozmoReadCommand(SecondDevice));
                    byte[] rsp = WriteThenRead(SecondDevice, cmd);
                    if (rsp == null) { OnTryAgain(new Exception("Pair Process Error: Pair Status Read Second Device")); return false; }
                    secondDeviceOzmoState = ozmoGetStateResponse(rsp, SecondDevice);
                    secondDeviceAvrMacState = secondDeviceOzmoState == PairDevicesOzmoState.OZML_LINKSTATE_LINKED ? PairDevicesMacCtxtState.MacCtxtState_Active : PairDevicesMacCtxtState.MacCtxtState_Invalid;
                }
                else
                    secondDeviceAvrMacState = PairDevicesMacCtxtState.MacCtxtState_Active; //Don't know State

                // Reached only when both reads in this round succeeded.
                pairStatusReadFailed = false;

                // For a Raptor with a RaptorTx, both Ozmo states must be LINKED. A device read
                // through Ozmo also counts as Active in the AVR check below when it is LINKED, so
                // a Raptor or RaptorTx paired with another type is judged by both reads.
                if (Device.PropertyContainer is Raptor && SecondDevice.PropertyContainer is RaptorTx)
                {
                    if (firstDeviceOzmoState == PairDevicesOzmoState.OZML_LINKSTATE_LINKED && secondDeviceOzmoState == PairDevicesOzmoState.OZML_LINKSTATE_LINKED)
                        return true;
                }

                if (PairDevicesMacCtxtState.MacCtxtState_Active == firstDeviceAvrMacState && PairDevicesMacCtxtState.MacCtxtState_Active == secondDeviceAvrMacState)
                    return true;
            }
            return false;
        }

        
        /// <span class="code-SummaryComment"><summary></span>
        /// OnValidateStart - override Validate start
        /// </summary>
        /// <returns>
        /// any exceptions validating startup or null if everything is okay
        /// </returns>
        protected override Exception OnValidateStart()
        {
            if (Device.PropertyContainer.IsBootloader)
            {
                return new Exception("Cannot programm eeprom in bootloader mode");
            }
            return null;
        }

        /// <span class="code-SummaryComment"><summary></span>
        /// OnCancel - can be overridden to provide cancelation support
        /// </summary>
        protected override void OnCancel() { }

        /// <span class="code-SummaryComment"><summary></span>
        /// copy context
        /// </summary>
        protected override void OnCopyContext(WorkflowContext context)
        {
            base.OnCopyContext(context);
        }

        /// <summary>
        /// Returns null when the write fails or when ReadBytes returns null, so callers treat null
        /// as either failure.
        /// </summary>
        private byte[] WriteThenRead(CommonDevice device, byte[] command)
        {
            if (!device.WriteBytes(command))    return null;
            return device.ReadBytes();
        }
        /// <summary>
        /// Both device classes take the link state from byte 3 of the reply. The cast does not
        /// check that the byte names a defined state.
        /// </summary>
        private PairDevicesOzmoState ozmoGetStateResponse(byte[] response, CommonDevice device)
        {
            if (device.PropertyContainer.DeviceClass == CommonDeviceClass.Transmitter)
            {
                return ((PairDevicesOzmoState)response[3]);
            }
            else
            {
                return ((PairDevicesOzmoState)response[3]);
            }
        }

        /// <summary>
        /// Both device classes take the MAC context state from byte 11 of the reply.
        /// </summary>
        private PairDevicesMacCtxtState avrGetMacStateResponse(byte[] response, CommonDevice device)
        {
            if (device.PropertyContainer.DeviceClass == CommonDeviceClass.Transmitter)
            {
                return ((PairDevicesMacCtxtState)response[11]);
            }
            else
            {
                return ((PairDevicesMacCtxtState)response[11]);
            }
        }

        /// <summary>
        /// Picks the power-on command by checking PIC32 first, then RaptorTx, then CNX, then AVR. A
        /// Raptor on PIC32 gets the Ozmo headset command, and other PIC32 devices get a fixed byte
        /// sequence forwarded through DiagexAvrToPicCommand. A device that matches none of these
        /// gets null.
        /// </summary>
        private byte[] PowerOnCommand(CommonDevice device)
        {
            if (device.PropertyContainer.McuType == McuType.PIC32)
            {
                if (device.PropertyContainer is Raptor)
                {
                    return DiagHelper.ozmoHeadsetApplicationPowerOn();
                }
                else
                {
                    byte[] c = { 0xFF, 0x19, 0x12, 0xFF, 0x03, 0x70, 0x01 };

                    return DiagHelper.DiagexAvrToPicCommand(device.PropertyContainer.CommandDestination, device.PropertyContainer.CommandSource, c);
                }
            }
            else if (device.PropertyContainer is RaptorTx)
            {
                // The RaptorTx check comes before the CNX check, so a RaptorTx gets the Ozmo
                // bridge command whatever its MCU type, unless that type is PIC32.
                return CNXHelper.cnxOzmoBridgeCommand(CNXHelper.CnxAvrBridgeCommandType.AvrTest, DiagHelper.ozmoTxApplicationPowerOn());
            }
            else if (device.PropertyContainer.McuType == McuType.CNX)
            {
                return CNXHelper.cnxAvrBridgeCommand(CNXHelper.CnxAvrBridgeCommandType.AvrTest, DiagHelper.avrApplicationPowerOn());
            }
            else if (device.PropertyContainer.McuType == McuType.AVR)
            {
                return DiagHelper.avrApplicationPowerOn();
            }

            return null;
        }

        /// <summary>
        /// Uses the same selection order as PowerOnCommand but returns each device type's
        /// pair-start command, or null when none matches.
        /// </summary>
        private byte[] PairCommand(CommonDevice device)
        {
            if (device.PropertyContainer.McuType == McuType.PIC32)
            {
                if (device.PropertyContainer is Raptor)
                {
                    return DiagHelper.ozmoHeadsetPairStart();
                }
                else
                {
                    byte[] c = { 0xFF, 0x19, 0x12, 0xFF, 0x02, 0x40 };

                    return DiagHelper.DiagexAvrToPicCommand(device.PropertyContainer.CommandDestination, device.PropertyContainer.CommandSource, c);
                }
            }
            else if (device.PropertyContainer is RaptorTx)
            {
                return CNXHelper.cnxOzmoBridgeCommand(CNXHelper.CnxAvrBridgeCommandType.AvrTest, DiagHelper.ozmoTxPairStart());
            }
            else if (device.PropertyContainer.McuType == McuType.CNX)
            {
                return CNXHelper.cnxAvrBridgeCommand(CNXHelper.CnxAvrBridgeCommandType.AvrTest, DiagHelper.avrPairStart());
            }
            else if (device.PropertyContainer.McuType == McuType.AVR)
            {
                return DiagHelper.avrPairStart();
            }

            return null;
        }
    }
}
