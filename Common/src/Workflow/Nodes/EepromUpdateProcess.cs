using System;
using System.Linq;
using Common.ApiDevices;

namespace Common.Workflow.Nodes
{
    /// <summary>
    /// Writes an image into the device's EEPROM from a start address, in chunks of the device's
    /// EEPROM data size, reading each chunk back to verify it. Without data of its own it takes the
    /// workflow asset source's preset, else its EEPROM image. A preset region other than
    /// int.MinValue (such as DUARegion.Preset.EEReset) makes it a reset: only chunks that differ
    /// from the device are written. The EEPROM patch for the device's firmware version may claim writes, and
    /// its update index is recalculated after the image is written.
    /// </summary>
    public class EepromUpdateProcess : DeviceTolerantMessagingNode
    {
        private byte[] eepromData;
        private readonly ushort startAddress;
        private readonly int presetRegion;

        public EepromUpdateProcess(CommonDevice _device, byte[] _eepromData, ushort _startAddress, WorkflowTolerance tolerance, int _presetRegion)
            : base(_device, tolerance)
        {
            eepromData = _eepromData;
            startAddress = _startAddress;
            presetRegion = _presetRegion;
        }

        protected override void OnCopyContext(WorkflowContext context)
        {
            base.OnCopyContext(context);

            IWorkflowAssetSource source = context.GetAssetSourceByKey(AssetSourceKey);
            if (eepromData == null && source != null)
            {
                eepromData = source.Preset ?? source.EEProm;
            }
        }

        protected override Exception OnValidateStart()
        {
            if (Device.PropertyContainer.IsBootloader)
            {
                return new Exception("Cannot program eeprom in bootloader mode");
            }
            else if (!Device.PropertyContainer.HasEEProm)
            {
                return new Exception("This device does not have an eeprom");
            }
            else if (eepromData == null || eepromData.Length == 0)
            {
                return new Exception("There is no eeprom data to write");
            }
            return null;
        }

        protected override void OnCancel()
        {
        }

        protected override void OnAttemptStarted()
        {
            IApiEEPromPatchAdapter patch = null;
            if (Device.PropertyContainer.EEPromPatches != null && Context.FirmwareVersion != null)
            {
                patch = Device.PropertyContainer.EEPromPatches.Where(p => p.StartingVersion <= Context.FirmwareVersion).OrderByDescending(p => p.StartingVersion).FirstOrDefault();
            }

            int chunkSize = Device.PropertyContainer.EEPromDataSize;
            int maxRetryCounter = (Tolerance == WorkflowTolerance.High) ? 5 : 3;
            uint lastPercent = 0;

            for (int offset = 0; offset < eepromData.Length; offset += chunkSize)
            {
                if (IsCancelled)
                {
                    return;
                }

                ushort address = (ushort)(startAddress + offset);
                byte[] chunk = eepromData.Skip(offset).Take(chunkSize).ToArray();

                // A chunk the patch claims is not written here; in a reset, neither is one the device
                // already holds.
                bool skip = patch != null && patch.OnWriteEEPromAddress(Device, address, chunk);
                if (!skip && presetRegion != int.MinValue)
                {
                    byte[] current = Device.ReadEEProm(address, (byte)chunk.Length);
                    skip = current != null && current.SequenceEqual(chunk);
                }

                if (!skip && !WriteAndVerify(address, chunk, maxRetryCounter))
                {
                    return;
                }

                uint thisPercent = (uint)(100.0 * (offset + chunk.Length) / eepromData.Length);
                if (thisPercent != lastPercent)
                {
                    lastPercent = thisPercent;
                    OnProgress(thisPercent / 100f);
                }
            }

            if (patch != null)
            {
                ushort indexAddress = patch.GetModifiedEEPromUpdateIndexAddress();
                byte[] indexBytes = Device.ReadEEProm(indexAddress, 2);
                if (indexBytes == null)
                {
                    OnTryAgain(new Exception("EEProm Update Process: Update Index Read Failed At Address " + indexAddress));
                    return;
                }
                ushort index = (ushort)((indexBytes[0] << 8) | indexBytes[1]);
                ushort newIndex = patch.CalculateModifiedEEPromUpdateIndex(index);
                if (newIndex != index && !WriteAndVerify(indexAddress, new byte[] { (byte)(newIndex >> 8), (byte)newIndex }, maxRetryCounter))
                {
                    return;
                }
            }

            OnProgress(1);
            OnFinished();
        }

        /// <summary>
        /// Reports the failure itself (a retry for I/O, an error for a chunk that never reads back
        /// as written) before it returns false.
        /// </summary>
        private bool WriteAndVerify(ushort address, byte[] chunk, int maxRetryCounter)
        {
            for (int retryCounter = 0; retryCounter < maxRetryCounter; retryCounter++)
            {
                if (!Device.WriteEEProm(address, chunk))
                {
                    OnTryAgain(new Exception("EEProm Update Process: Write Failed At Address " + address));
                    return false;
                }

                byte[] dataRead = Device.ReadEEProm(address, (byte)chunk.Length);
                if (dataRead == null)
                {
                    OnTryAgain(new Exception("EEProm Update Process: Read Failed At Address " + address));
                    return false;
                }

                if (dataRead.SequenceEqual(chunk))
                {
                    return true;
                }
            }

            OnErrored(new Exception("EEProm Update Process: Verify Failed At Address " + address));
            return false;
        }
    }
}
