/*
 * Picks up the images when the context is copied and refuses to start in bootloader mode or with
 * nothing to write. On each attempt it writes the firmware and then the EEPROM, and reports a
 * single progress share that spans both images. A failed write or a missing acknowledge hands the
 * attempt back through OnTryAgain. A new attempt starts again from the first firmware block and
 * restores the first title.
 */
using System;
using System.Linq;

namespace Common.Workflow.Nodes
{
    /// <summary>
    /// Writes the Bluetooth module's firmware and then its EEPROM image, each from the workflow
    /// asset source when the device takes that update, in blocks acknowledged by the device. The
    /// EEPROM part runs under SecondTitle, as ExternalFlashUpdateProcess does for its second
    /// image.
    /// </summary>
    public class BTFirmwareUpdateProcess : DeviceTolerantMessagingNode
    {
        /// <summary>
        /// Bytes per write; the last block of an image may be shorter. For example, a 70-byte image
        /// goes out as blocks of 32, 32 and 6 bytes.
        /// </summary>
        private const int BLOCK_SIZE = 32;

        private byte[] firmware;
        private byte[] eeprom;
        private string saveTitleString = null;

        public BTFirmwareUpdateProcess(CommonDevice _device, WorkflowTolerance tolerance)
            : base(_device, tolerance)
        {
        }

        protected override void OnCopyContext(WorkflowContext context)
        {
            base.OnCopyContext(context);

            IWorkflowAssetSource source = context.GetAssetSourceByKey(AssetSourceKey);
            if (source != null)
            {
                // A null image means that part is skipped; with no source, both fields keep their
                // earlier values.
                firmware = Device.PropertyContainer.HasBluetoothFlashUpdate ? source.BluetoothFirmware : null;
                eeprom = Device.PropertyContainer.HasBluetoothEepromUpdate ? source.BluetoothEEProm : null;
            }
        }

        protected override Exception OnValidateStart()
        {
            if (Device.PropertyContainer.IsBootloader)
            {
                return new Exception("Cannot update bluetooth in bootloader mode");
            }
            else if (firmware == null && eeprom == null)
            {
                return new Exception("There is no bluetooth firmware or eeprom to write");
            }
            return null;
        }

        protected override void OnCancel()
        {
        }

        protected override void OnAttemptStarted()
        {
            // After a failed EEPROM pass, Title still shows SecondTitle, so the saved firmware
            // title is put back before the firmware is written again.
            if (saveTitleString != null)
            {
                Title = saveTitleString;
            }

            // Progress runs over both images together. With 1000 firmware bytes and 200 EEPROM
            // bytes, total is 1200 and the EEPROM starts at 1000/1200.
            int total = (firmware == null ? 0 : firmware.Length) + (eeprom == null ? 0 : eeprom.Length);
            if (firmware != null && !WriteImage(false, firmware, 0, total))
            {
                return;
            }
            if (eeprom != null)
            {
                if (SecondTitle != null)
                {
                    saveTitleString = Title;
                    Title = SecondTitle;
                }
                // The EEPROM's progress continues after the firmware's bytes, or starts at 0 when
                // only the EEPROM is written.
                if (!WriteImage(true, eeprom, firmware == null ? 0 : firmware.Length, total))
                {
                    return;
                }
            }

            // Reached only when every present image was written and acknowledged in full.
            OnProgress(1);
            OnFinished();
        }

        /// <summary>
        /// Calls OnTryAgain itself before returning false; a cancel also returns false.
        /// </summary>
        private bool WriteImage(bool isEeprom, byte[] image, int done, int total)
        {
            for (int offset = 0; offset < image.Length; offset += BLOCK_SIZE)
            {
                // A cancel returns without calling OnTryAgain, so the attempt simply stops.
                if (IsCancelled)
                {
                    return false;
                }

                byte[] block = image.Skip(offset).Take(BLOCK_SIZE).ToArray();
                if (!Device.WriteBytes(DiagHelper.DiagexBluetoothWrite(isEeprom, (uint)offset, block, Device.PropertyContainer.CommandDestination, Device.PropertyContainer.CommandSource)))
                {
                    OnTryAgain(new Exception("Bluetooth Update Process: Write Failed At Address " + offset));
                    return false;
                }

                // The block counts as acknowledged only when the third reply byte is 0x02; a null
                // reply fails too.
                byte[] reply = Device.ReadBytes();
                if (reply == null || reply[2] != 0x02)
                {
                    OnTryAgain(new Exception("Bluetooth Update Process: No Acknowledge At Address " + offset));
                    return false;
                }

                // For example, with 1000 firmware bytes and a total of 1200, the final 8-byte
                // block at offset 992 gives (0 + 992 + 8) / 1200 ≈ 0.83.
                OnProgress((float)(done + offset + block.Length) / total);
            }
            return true;
        }
    }
}
