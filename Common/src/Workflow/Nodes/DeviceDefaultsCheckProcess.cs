using System;
using System.Linq;

namespace Common.Workflow.Nodes
{
    /// <summary>
    /// Runs before an EEPROM reset on devices that keep their own settings in EEPROM. It compares
    /// the device with the defaults of the workflow asset source, chunk by chunk, and keeps the
    /// device's bytes wherever they differ outside the preset slots: those are the user's
    /// settings, which the reset leaves alone. The adjusted defaults replace the asset source's
    /// image for the nodes after it; the downloaded image itself is not changed.
    /// </summary>
    public class DeviceDefaultsCheckProcess : DeviceTolerantMessagingNode
    {
        private byte[] defaults;

        public DeviceDefaultsCheckProcess(CommonDevice _device, WorkflowTolerance tolerance)
            : base(_device, tolerance)
        {
        }

        protected override void OnCopyContext(WorkflowContext context)
        {
            base.OnCopyContext(context);

            IWorkflowAssetSource source = context.GetAssetSourceByKey(AssetSourceKey);
            defaults = source != null ? source.EEProm : null;
        }

        protected override Exception OnValidateStart()
        {
            if (Device.PropertyContainer.IsBootloader)
            {
                return new Exception("Cannot read eeprom in bootloader mode");
            }
            else if (defaults == null)
            {
                return new Exception("There are no eeprom defaults to check against");
            }
            return null;
        }

        protected override void OnCancel()
        {
        }

        protected override void OnAttemptStarted()
        {
            byte[] kept = (byte[])defaults.Clone();
            int chunkSize = Device.PropertyContainer.EEPromDataSize;

            for (int offset = 0; offset < kept.Length; offset += chunkSize)
            {
                if (IsCancelled)
                {
                    return;
                }

                byte length = (byte)Math.Min(chunkSize, kept.Length - offset);
                if (IsInPresetSlot(offset, length))
                {
                    continue;
                }

                byte[] current = Device.ReadEEProm((ushort)offset, length);
                if (current == null)
                {
                    OnTryAgain(new Exception("Device Defaults Check Process: Read Failed At Address " + offset));
                    return;
                }
                Array.Copy(current, 0, kept, offset, length);

                OnProgress((float)(offset + length) / kept.Length);
            }

            Context.AddAssetSource(new EEPromFileLoader(kept) { AssetSourceKey = AssetSourceKey });
            OnProgress(1);
            OnFinished();
        }

        private bool IsInPresetSlot(int offset, int length)
        {
            return Device.PropertyContainer.PublicAssets.Where(g => g.AssetType == DeviceAssetType.Preset)
                .Any(g => g.Presets.Any(p => offset < p.StartAddress + g.TotalPresetLength && p.StartAddress < offset + length));
        }
    }
}
