/*
 * Sends one raw command of up to 64 bytes to a device as a workflow node, and can read back a
 * reply that is stored on the node's message. The constructor builds a zero-padded 64-byte copy of
 * the command. OnValidateStart checks that copy before any attempt runs: it rejects commands that
 * are all zeros, commands for CNX or third-party devices, and commands identical to a known reset
 * or mode-switch command. OnAttemptStarted then writes the buffer and, if asked, reads the reply
 * into the message created by OnCreateNodeMessage.
 */
using System;
using System.Threading;
using Common.Workflow.Messages;

namespace Common.Workflow.Nodes
{
    public class GenericCommandProcess : DeviceTolerantMessagingNode
    {
        /// <summary>
        /// Fixed 64-byte buffer that is actually written to the device; bytes past the supplied
        /// command stay zero.
        /// </summary>
        private byte[] genericCommandFormatted;

        /// <summary>
        /// Command as supplied, kept to check for null or empty input in OnValidateStart.
        /// </summary>
        private byte[] genericCommand;

        private bool isResponseExpected;

        private int delayAfterWriteMs;

        private int delayAfterReadMs;

        /// <summary>
        /// Null until OnCreateNodeMessage runs, and OnAttemptStarted stores the reply on it.
        /// </summary>
        private GenericCommandMessage genericCommandMessage;

        public GenericCommandProcess(CommonDevice _device, WorkflowTolerance _tolerance, byte[] _command, bool _isResponseExpected = false, int _delayAfterWriteMs = 0, int _delayAfterReadMs = 0)
            : base(_device, _tolerance)
        {
            genericCommandFormatted = new byte[64];

            genericCommand = _command;
            isResponseExpected = _isResponseExpected;
            delayAfterWriteMs = _delayAfterWriteMs;
            delayAfterReadMs = _delayAfterReadMs;

            if(genericCommand != null)
            {
                // Copies at most 64 bytes: a 70-byte command keeps bytes 0 to 63, and a 3-byte
                // command leaves bytes 3 to 63 zero.
                for(int i = 0; i < (genericCommand.Length > 64 ? 64 : genericCommand.Length); ++i)
                {
                    genericCommandFormatted[i] = genericCommand[i];
                }
            }
        }

        protected override WorkflowMessage OnCreateNodeMessage()
        {
            genericCommandMessage = new GenericCommandMessage();

            return genericCommandMessage;
        }

        protected override void OnAttemptStarted()
        {
            // A failed write asks the base node for another attempt instead of ending with an
            // error.
            if(!Device.WriteBytes(genericCommandFormatted))
            {
                OnTryAgain(new Exception("Generic Command Process: Command Write Failed"));

                return;
            }

            // Waits before reporting half progress and before any read.
            Thread.Sleep(delayAfterWriteMs);

            OnProgress(0.5f);

            if(isResponseExpected)
            {
                // The reply replaces any reply from an earlier attempt on the same message.
                genericCommandMessage.Response = Device.ReadBytes(0);

                // The delay runs even when the read returned null, before the failure is reported.
                Thread.Sleep(delayAfterReadMs);

                if(genericCommandMessage.Response == null)
                {
                    OnTryAgain(new Exception("Generic Command Process: Command Read Failed"));

                    return;
                }
            }

            OnProgress(1f);
            OnFinished();
        }

        protected override Exception OnValidateStart()
        {
            // The raw command decides emptiness; a command of only zero bytes passes here and is
            // caught by the all-zeros check below.
            if(genericCommand == null || genericCommand.Length == 0)
            {
                return new Exception("No command was specified.");
            }
            else if(Device.PropertyContainer.McuType == McuType.THIRDPARTY || Device.PropertyContainer.McuType == McuType.CNX)
            {
                return new Exception("Generic commands cannot be sent to CNX or 3rd Party devices.");
            }

            // Both flags start true and each can only be cleared, so they end true only if every
            // compared byte agrees.
            bool allZeros = true;
            bool matchesReset = true;

            if(Device.PropertyContainer.IsBootloader)
            {
                byte[] resetCommand = null;

                if(Device.PropertyContainer.McuType == McuType.PIC18)
                {
                    resetCommand = DiagHelper.bootloaderPIC18ResetDevice();
                }
                else
                {
                    resetCommand = DiagHelper.bootloaderPIC32JumpToApp();
                }

                // In bootloader mode the padded command is compared with the PIC18 reset command,
                // or with the PIC32 jump-to-application command for other MCU types.
                for(int i = 0; i < genericCommandFormatted.Length; ++i)
                {
                    byte currentValue = genericCommandFormatted[i];

                    if(currentValue != 0)
                    {
                        allZeros = false;
                    }

                    if(currentValue != resetCommand[i])
                    {
                        matchesReset = false;
                    }

                    // Once a nonzero byte and a reset mismatch have both been seen, no later byte
                    // can change the result, so the scan stops.
                    if(!allZeros && !matchesReset)
                    {
                        break;
                    }
                }
            }
            else
            {
                byte[] bootloaderCommand = DiagHelper.changeToBootloader();
                byte[] appCommand = DiagHelper.resetApplication();

                bool matchesBootloader = true;
                bool matchesApplication = true;

                for(int i = 0; i < genericCommandFormatted.Length; ++i)
                {
                    byte currentValue = genericCommandFormatted[i];

                    if(currentValue != 0)
                    {
                        allZeros = false;
                    }

                    if(currentValue != bootloaderCommand[i])
                    {
                        matchesBootloader = false;
                    }

                    if(currentValue != appCommand[i])
                    {
                        matchesApplication = false;
                    }

                    // In application mode, matchesReset is cleared only after each of the two
                    // reference commands has mismatched at some byte.
                    if(!matchesApplication && !matchesBootloader)
                    {
                        matchesReset = false;
                    }

                    if(!allZeros && !matchesReset)
                    {
                        break;
                    }
                }
            }

            // All zeros is checked first, so a command that is both all zeros and a reset match
            // gets the all-zeros message.
            if(allZeros)
            {
                return new Exception("Command cannot be all zeros.");
            }
            else if(matchesReset)
            {
                return new Exception("Use explicit reset options for testing reset operations.");
            }

            return null;
        }

        protected override void OnCancel()
        {
        }
    }
}
