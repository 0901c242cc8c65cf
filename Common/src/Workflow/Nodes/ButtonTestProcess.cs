/*
 * Tests the device's buttons by polling the device for a report in a loop and marking each
 * configured button as detected from that report. Non-AVR devices are polled with a query-buttons
 * command. AVR devices are powered on, two 16-bit addresses are read once, and then one byte is
 * read from each address plus three on every round. Digital buttons are detected from set bits,
 * and analog buttons once their observed min/max range reaches both tolerance bounds. Detected
 * buttons go through OnProgress into btnProgressMessage, which OnCreateNodeMessage must have
 * created before OnAttemptStarted runs. The loop ends when every button is handled or the node is
 * cancelled, and any failed write or read calls OnTryAgain and returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Common.Workflow.Messages;
using System.Threading;

namespace Common.Workflow.Nodes
{
    /// <summary>
    /// A process node that attempts to detect the current state of each button on the specified device.
    /// </summary>
    /// <remarks>
    /// Raises OnProgress() each time a new button is discovered
    /// </remarks>
    public class ButtonTestProcess : DeviceTolerantMessagingNode
    {
        /// <summary>
        /// Pause between non-AVR polling rounds; it is also multiplied by ten to give the 100 ms
        /// wait after the AVR power-off command.
        /// </summary>
        protected const short POLLING_INTERVAL_MILLIS = 10; //how often we re-send the queryButton message
        /// <summary>
        /// Used both for the pause between the two AVR reads in a round and for the pause between
        /// AVR polling rounds.
        /// </summary>
        protected const short POLLING_INTERVAL_MILLIS_AVR = 200; // how often we send the peak adc command
        /// <summary>
        /// The message shared by the polling loop and OnProgress; its ButtonsHandled count decides
        /// progress and when the test finishes.
        /// </summary>
        protected Common.Workflow.Messages.ButtonProgressMessage btnProgressMessage;

        /// <summary>
        ///  Ctor
        /// </summary>
        public ButtonTestProcess(CommonDevice device, WorkflowTolerance tolerance)
            : base(device, tolerance)
        {
        }

        protected override WorkflowMessage OnCreateNodeMessage()
        {
            // The reference is kept because OnAttemptStarted and OnProgress dereference it;
            // without this call first they would throw.
            btnProgressMessage = new Common.Workflow.Messages.ButtonProgressMessage();
            return btnProgressMessage;
        }

        protected override void OnAttemptStarted()
        {
            // These initial buffers are replaced by the arrays returned from DiagHelper and
            // ReadBytes; responses must hold at least 13 bytes because bytes 11 and 12 are read.
            byte[] diagMessage = new byte[64];
            byte[] usbData = new byte[64];

            // Each array holds at most ten distinct packet indexes, so the configured buttons may
            // use no more than ten distinct digital and ten distinct analog indexes.
            byte[] digitalIndexArray = new byte[10]; // digital indexes
            byte[] analogIndexArray = new byte[10]; // analog indexes
            byte uniqueDigital = 0;
            byte uniqueAnalog = 0;
            // The two device addresses, read once during AVR setup and used as the base for each
            // polling read.
            ushort addressMem = 0;
            ushort addressMem2 = 0;
            int delayMs = 5;
            // A null button collection counts as zero buttons.
            int countParsedButtons = Device.PropertyContainer.Buttons != null ? Device.PropertyContainer.Buttons.Count() : 0;

            // With nothing to test, the node reports full progress and finishes at once.
            if (countParsedButtons == 0)
            {
                OnProgress(1.0f);
                OnFinished();
                return;
            }

            // AVR setup powers the device on, waits one second, and then reads the two base
            // addresses.
            if (McuType.AVR == Device.PropertyContainer.McuType)
            {
                diagMessage = DiagHelper.avrApplicationPowerOn();
                if (!Device.WriteBytes(diagMessage))
                {
                    OnTryAgain(new Exception("Button Test Process: AVR device power on command FAIL"));
                    return;
                }
                Thread.Sleep(1000);
                diagMessage = DiagHelper.avrMemoryPeakCommand(0xB44D, 0x02);
                if (!Device.WriteBytes(diagMessage))
                {
                    OnTryAgain(new Exception("Button Test Process: AVR Peak for POT 1 FAIL"));
                    return;
                }

                Thread.Sleep(delayMs);
                usbData = Device.ReadBytes(0);
                if (usbData == null)
                {
                    OnTryAgain(new Exception("Button Test Process: AVR Peak command read FAIL"));
                    return;
                }
                // The response is combined little-endian, so usbData[11]=0x34 and usbData[12]=0x12
                // give 0x1234.
                addressMem = (ushort)(usbData[11] + (usbData[12] << 8));
                diagMessage = DiagHelper.avrMemoryPeakCommand(0xB44F, 0x02);
                if (!Device.WriteBytes(diagMessage))
                {
                    OnTryAgain(new Exception("Button Test Process: AVR Peak for POT 1 FAIL"));
                    return;
                }

                Thread.Sleep(delayMs);
                usbData = Device.ReadBytes(0);
                if (usbData == null)
                {
                    OnTryAgain(new Exception("Button Test Process: AVR Peak command read FAIL"));
                    return;
                }
                addressMem2 = (ushort)(usbData[11] + (usbData[12] << 8));
            }

            //Build a list of which USB buffer indexes we need to monitor (both digital and analog.)
            for (byte i = 0; i < countParsedButtons; i++)
            {
                CommonDeviceButton button = Device.PropertyContainer.Buttons.ElementAt(i);
                // Clears each button's earlier results, including the analog min/max values, so a
                // retried attempt starts fresh.
                button.ResetTestState();
                if (button.ButtonType == CommonButtonType.Digital)
                {
                    // we dont need to grab the same packet from the device more than once
                    bool  found = false;
                    // A linear search keeps each index only once; buttons at indexes 5, 5 and 7
                    // give [5, 7] with uniqueDigital = 2.
                    for (byte j = 0; j < uniqueDigital; j++)
                    {
                        if (button.UsbPacketIndex == digitalIndexArray[j])
                            found = true;
                    }

                    if(!found)
                    {
                        digitalIndexArray[uniqueDigital] = button.UsbPacketIndex;
                        uniqueDigital++;
                    }

                }
                else
                {
                    // Any button type other than Digital is treated as analog.
                    bool found = false;
                    for (byte j = 0; j < uniqueAnalog; j++)
                    {
                        if (button.UsbPacketIndex == analogIndexArray[j])
                            found = true;
                    }

                    if (!found)
                    {
                        analogIndexArray[uniqueAnalog] = button.UsbPacketIndex;
                        uniqueAnalog++;
                    }
                }
            }

            while (!base.IsCancelled)
            {
                // A new list is built each round; buttons already recorded are filtered later by
                // AddButtonToProgressMessage.
                var buttonsDetected = new LinkedList<CommonDeviceButton>();

                if (McuType.AVR == Device.PropertyContainer.McuType)
                {
                    // Reads one byte at the first base address plus three; its value comes back in
                    // usbData[11].
                    diagMessage = DiagHelper.avrMemoryPeakCommand((ushort)( addressMem + 0x0003) , 0x01);
                    if (!Device.WriteBytes(diagMessage))
                    {
                        OnTryAgain(new Exception("Button Test Process: AVR Peak command write FAIL"));
                        return;
                    }

                    Thread.Sleep(delayMs);
                    usbData = Device.ReadBytes(0);
                    if (usbData == null)
                    {
                        OnTryAgain(new Exception("Button Test Process: AVR Peak command read FAIL"));
                        return;
                    }

                    Thread.Sleep(POLLING_INTERVAL_MILLIS_AVR);
                    // lazy logic to combine 2 seperate reads into 1 
                    byte lower = usbData[11];

                    diagMessage = DiagHelper.avrMemoryPeakCommand((ushort)(addressMem2 + 0x0003), 0x01);
                    if (!Device.WriteBytes(diagMessage))
                    {
                        OnTryAgain(new Exception("Button Test Process: AVR Peak command write FAIL"));
                        return;
                    }

                    Thread.Sleep(delayMs);
                    usbData = Device.ReadBytes(0);
                    if (usbData == null)
                    {
                        OnTryAgain(new Exception("Button Test Process: AVR Peak command read FAIL"));
                        return;
                    }
                    // Byte 11 of the second response is copied into byte 12, so one buffer carries
                    // the second read at index 11 and the first read at index 12.
                    usbData[12] = lower;
                }
                else
                {
                    diagMessage = DiagHelper.queryButtons();
                    if (!Device.WriteBytes(diagMessage))
                    {
                        OnTryAgain(new Exception("Button Test Process: Query Button Write Failed"));
                        return;
                    }

                    // Unlike the AVR path, the response is read right after the write with no
                    // delay.
                    usbData = Device.ReadBytes(0);
                    if (usbData == null)
                    {
                        OnTryAgain(new Exception("Button Test Process: Query Button Read Failed"));
                        return;
                    }
                }

                // perform digital check
                for (byte i = 0; i < uniqueDigital; i++)
                {
                    // Builds a 16-bit little-endian word from the button's index and the byte
                    // after it; bytes 0x09 and 0x00 give 0x0009, so bits 0 and 3 are set.
                    int btnData = usbData[digitalIndexArray[i]] | usbData[digitalIndexArray[i] + 1] << 8;
                    // Each of the 16 bits is checked, and a set bit matches buttons whose
                    // BitLocation equals the mask value itself, not the bit number.
                    for (byte j = 0; j < 16; j++)
                    {
                        int mask = 0x1 << j;
                        if (mask == (btnData & mask))
                        {
                            for (byte k = 0; k < Device.PropertyContainer.Buttons.Count(); k++)
                            {
                                CommonDeviceButton button = Device.PropertyContainer.Buttons.ElementAt(k);
                                // BitLocation must be stored as a mask, so 0x0008 matches bit 3.
                                if (button.UsbPacketIndex == digitalIndexArray[i] && (int)button.BitLocation == mask)
                                {
                                    buttonsDetected.AddLast(button);
                                }
                            }
                        }
                        // This is called once per bit with the list as it grows, but progress is
                        // reported only when a call adds a new button.
                        OnProgress(buttonsDetected);
                    }
                }

                // perform analog check
                for (byte i = 0; i < uniqueAnalog; i++)
                {
                    // An analog control's value is a single byte at its packet index.
                    byte analogData = usbData[analogIndexArray[i]];
                    for (byte j = 0; j < Device.PropertyContainer.Buttons.Count(); j++)
                    {
                        CommonDeviceButton button = Device.PropertyContainer.Buttons.ElementAt(j);
                        if (button.UsbPacketIndex == analogIndexArray[i])
                        {
                            // track the min and max observed analog values
                            if (analogData < button.MinAnalogValueDetected)
                            {
                                // The min/max values persist across rounds, so a control passes
                                // only after it is moved through its range over time.
                                button.MinAnalogValueDetected = analogData;
                            }
                            if (analogData > button.MaxAnalogValueDetected)
                            {
                                button.MaxAnalogValueDetected = analogData;
                            }

                            // SRS states we will consider the passing value within a tolerance of the Max or Min Value allowed
                            var maxTolerance = button.MaxAnalogValue - button.MaxAnalogValueOffsetTolerance;
                            var minTolerance = button.MinAnalogValue + button.MinAnalogValueOffsetTolerance;

                            //verify the observed values are WITHIN bounds
                            if ((maxTolerance <= button.MaxAnalogValueDetected) && 
                                (minTolerance >= button.MinAnalogValueDetected) )
                            {
                                buttonsDetected.AddLast(button);
                            }
                        }
                    }
                    OnProgress(buttonsDetected);
                }

                // The test finishes only when the number of handled buttons equals the number of
                // configured buttons.
                if (btnProgressMessage.ButtonsHandled.Count == Device.PropertyContainer.Buttons.Count())
                {
                    if (McuType.AVR == Device.PropertyContainer.McuType)
                    {
                        // The AVR device is powered off before finishing, and a failed power-off
                        // causes a retry rather than finishing.
                        diagMessage = DiagHelper.avrApplicationPowerOff();
                        if (!Device.WriteBytes(diagMessage))
                        {
                            OnTryAgain(new Exception("Button Test Process: AVR device power off command FAIL"));
                            return;
                        }

                        Thread.Sleep(POLLING_INTERVAL_MILLIS * 10);
                    }
                    OnFinished();
                    break;
                }
                else
                {
                    // Pauses before the next poll, using the slower interval for AVR devices.
                    if (McuType.AVR == Device.PropertyContainer.McuType)
                    {
                        Thread.Sleep(POLLING_INTERVAL_MILLIS_AVR);
                    }
                    else
                    {
                        Thread.Sleep(POLLING_INTERVAL_MILLIS);
                    }
                }
            }
        } //OnAttemptStarted()

        protected override Exception OnValidateStart()
        {
            return null;
        } //OnValidateStart()

        protected override void OnCancel()
        {
        } //OnCancel()

        /// <summary>
        /// Adds each detected button to the shared message and raises progress only when at least
        /// one button is new. The progress value is handled/total, so 3 of 12 buttons gives 0.25.
        /// </summary>
        protected void OnProgress(LinkedList<CommonDeviceButton> buttonsDetected)
        {
            bool notifyProgress = false;
            foreach (var button in buttonsDetected)
            {
                if (btnProgressMessage.AddButtonToProgressMessage(button))
                {
                    notifyProgress = true;
                }
            }
            if (notifyProgress)
            {
                OnProgress(((float)btnProgressMessage.ButtonsHandled.Count) / ((float)Device.PropertyContainer.Buttons.Count()));
            }
        }//OnProgress
    }//class ButtonTestProcess
}//namespace
