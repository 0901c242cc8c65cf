using System.Collections.Generic;
using Common.DTO;

namespace Common.ApiDevices.Two.Patches {
    public class Stealth500TxEEPromPatch : IApiEEPromPatchAdapter {

        #region IApiPatchAdapter Members

        public VersionInfo StartingVersion {
            get { return new VersionInfo() { MajorVersion = 2, MinorVersion = 0, ReleaseVersion = 1, OptionalVersion = 0 }; }
        }

        public ushort GetModifiedEEPromUpdateIndexAddress() {
            return 0x725A;
        }

        public bool OnWriteEEPromAddress(CommonDevice device, ushort eepromAddress, byte[] bytesWritten) {
            // Returns true for 0x0000 to 0x003F and false for 0x0040 and above, whatever the
            // device or bytes.
            return eepromAddress < 0x40;
        }

        public ushort CalculateModifiedEEPromUpdateIndex(ushort valueRead) {
            // Values from 10000 to 65534 are kept. Anything lower, and 0xFFFF itself, yields
            // 10000.
            return (ushort)((valueRead >= 10000 && valueRead != 0xffff) ? valueRead : 10000);
        }

        public IEnumerable<CommonDeviceAssetGroup> OnGenerateModifiedAssetGroup(IEnumerable<CommonDeviceAssetGroup> originalAssetGroups) {
            // The input sequence is returned as is, not copied.
            return originalAssetGroups;
        }
        #endregion
    }
}
