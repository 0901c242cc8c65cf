/*
 * Writes a voice prompt image to a device as a sequence of packets, then may store a scheme ID in
 * EEPROM and verify it. OnCopyContext can replace the prompt data and scheme ID from the keyed
 * asset source before the node starts. OnValidateStart rejects devices in bootloader mode and
 * devices without voice prompt support. Each attempt sends a start packet, a 32-byte first packet,
 * several 29-byte packets, an 18-byte final packet and a done packet, with a short sleep after
 * each write. A failed write calls OnTooManyAttempts and stops the attempt.
 */
using System;
using System.Linq;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace Common.Workflow.Nodes
{
    public class VoicePromptUpdateProcess : DeviceTolerantMessagingNode
    {
        private byte[] voicePromptData;

        private byte schemeId;

        /// <summary>
        /// Pause in milliseconds after each packet write.
        /// </summary>
        private const byte SLEEP_TIME_MS = 3;

        public VoicePromptUpdateProcess(CommonDevice _device, byte[] _voicePromptData, WorkflowTolerance tolerance, byte _schemeId = 0)
            : base(_device, tolerance)
        {
            voicePromptData = _voicePromptData;
            schemeId = _schemeId;
        }

        protected override void OnAttemptStarted()
        {
            StartVoicePromptUpdate();
        }

        protected override Exception OnValidateStart()
        {
            if(Device.PropertyContainer.IsBootloader)
            {
                return new Exception("Cannot program voice prompts in bootloader mode");
            }
            else if(!Device.PropertyContainer.HasVoicePrompts)
            {
                return new Exception("This device does not support voice prompts");
            }

            return null;
        }

        protected override void OnCopyContext(WorkflowContext context)
        {
            // The base copy runs first, then the asset source may override the constructor's data
            // and scheme ID; a null VoicePrompt or VoicePromptInfo keeps the current value.
            base.OnCopyContext(context);

            IWorkflowAssetSource source = context.GetAssetSourceByKey(AssetSourceKey);

            if(source != null)
            {
                if(source.VoicePrompt != null)
                {
                    voicePromptData = source.VoicePrompt;
                }

                if(source.VoicePromptInfo != null)
                {
                    schemeId = source.VoicePromptInfo.SchemeID;
                }
            }
        }

        protected override void OnCancel()
        {
        }

        #region Voice Prompt Update

        private void StartVoicePromptUpdate()
        {
            // One 64-byte buffer is reused for every packet, and the length passed to
            // CreateISDWritePacket limits how many of its bytes are used.
            byte[] tmpReply = new byte[64];

            byte[] message;
            UInt32 packetIndex = 0;

            UInt32 lastPercent = 0;
            UInt32 thisPercent = 0;

            UInt32 promptCount = 0;

            // Worked example: 340 bytes gives (340 - 32 - 18) / 29 = 10 packets, so 32 + 10*29 +
            // 18 uses all 340 bytes. Integer division drops any remainder, and only 18 bytes are
            // copied for the final packet.
            UInt16 fullPacketCount = (UInt16)((voicePromptData.Length - 32 - 18) / 29);

            //*********************************************
            //** Send start write command 
            //*********************************************
            message = DiagHelper.CreateISDStartWritePacket();
            // Every write failure in this method calls OnTooManyAttempts, not OnTryAgain, so the
            // attempt is not retried from here.
            if(Device.WriteBytes(message) == false)
            {
                OnTooManyAttempts();                
                return;
            }

            Thread.Sleep(SLEEP_TIME_MS);

            //*********************************************
            //** Send first packet
            //*********************************************
            Array.Copy(voicePromptData, packetIndex, tmpReply, 0, 32);
            message = DiagHelper.CreateISDWritePacket(tmpReply, 32);
            if(Device.WriteBytes(message) == false)
            {
                OnTooManyAttempts();
                return;
            }
            Thread.Sleep(SLEEP_TIME_MS);

            // packetIndex now points past the first packet and advances by 29 for each packet in
            // the loop below.
            packetIndex += 32;
            //*********************************************
            //** Send bulk packets
            //*********************************************
            for(ushort i = 0; i < fullPacketCount; ++i)
            {
                Array.Copy(voicePromptData, packetIndex, tmpReply, 0, 29);
                message = DiagHelper.CreateISDWritePacket(tmpReply, 29);
                if(Device.WriteBytes(message) == false)
                {
                    OnTooManyAttempts();
                    return;
                }
                Thread.Sleep(SLEEP_TIME_MS);

                packetIndex += 29;

                ///////////////////////////////////
                //Determine progress:
                thisPercent = (UInt32)((100.0 * (float)promptCount) / (float)fullPacketCount);
                // The percentage is computed before the counter is incremented, so with 10 packets
                // the values are 0, 10, and so on up to 90. Full progress is reported only at the
                // end.
                ++promptCount;

                // Only a change in the whole-number percentage raises a progress event, which
                // limits events when there are many packets.
                if(lastPercent != thisPercent)
                {
                    lastPercent = thisPercent;

                    OnProgress((float)(thisPercent / 100.0));
                }

                // Cancellation is checked only after each bulk packet. A cancel returns without
                // sending the final or done packets and without calling OnFinished.
                if (IsCancelled)
                {
                    return;
                }
            }

            //*********************************************
            //** Send final packet
            //*********************************************
            Array.Copy(voicePromptData, packetIndex, tmpReply, 0, 18);
            // The final packet starts at offset 32 + 29n.
            message = DiagHelper.CreateISDWritePacket(tmpReply, 18);
            if(Device.WriteBytes(message) == false)
            {
                OnTooManyAttempts();
                return;
            }

            Thread.Sleep(SLEEP_TIME_MS);

            //*********************************************
            //** Send done write command 
            //*********************************************
            message = DiagHelper.CreateISDDonePacket();
            if(Device.WriteBytes(message) == false)
            {
                OnTooManyAttempts();
                return;
            }

            // The scheme ID is written only for API 2.0 or later and only when it is nonzero, so
            // the default of 0 skips this block.
            if(Device.PropertyContainer.Api >= 2.0f && schemeId > 0)
            {
                UInt16 eepromAddress = 39;
                byte[] dataToWrite = new byte[1] { schemeId };
                byte[] dataRead = new byte[1];

                bool isMatch = false;
                int retryCounter = 0;
                // High tolerance allows 5 write-and-compare rounds; any other tolerance allows 3.
                int maxRetryCounter = (this.Tolerance == WorkflowTolerance.High) ? 5 : 3;

                while(retryCounter < maxRetryCounter && !isMatch)
                {
                    //Write
                    if(Device.WriteEEProm(eepromAddress, dataToWrite) == false)
                    {              
                        // A failed EEPROM write or a null read ends this attempt through
                        // OnTryAgain at once; only a value mismatch uses up a round of the local
                        // retry loop.
                        OnTryAgain(new Exception("Voice Prompt Update Process: Scheme ID Write Failed At Address " + eepromAddress.ToString()));

                        return;
                    }

                    //Read back from device and compare
                    dataRead = Device.ReadEEProm(eepromAddress, (byte)dataToWrite.Length);

                    if(dataRead == null)
                    {
                        OnTryAgain(new Exception("Voice Prompt Update Process: Scheme ID Read Failed At Address " + eepromAddress.ToString()));
                        return;
                    }

                    // One byte is read back and compared with the value written; on a match the
                    // loop ends.
                    if(dataRead.SequenceEqual(dataToWrite))
                    {
                        isMatch = true;
                    }
                    else
                    {
                        retryCounter++;
                    }
                }

                // Running out of rounds on mismatches is reported as an error, not as a retry.
                if(!isMatch)
                {
                    OnErrored(new Exception("Packet Retry failed, too many attempts"));

                    return;
                }
            }

            OnProgress(1);
            OnFinished();
        }

        #endregion
    }
}
