/*
 * An EEPROM patch for versions from 2.0.2.0. The update index at 0x6F5A is raised to at least
 * 10000, writes to addresses below 0x40 return true, and asset groups pass through unchanged.
 */
using System.Collections.Generic;
using Common.DTO;

namespace Common.ApiDevices.Two.Patches {
    public class Elite820TxEEPromPatch : IApiEEPromPatchAdapter {

        #region IApiPatchAdapter Members

        public VersionInfo StartingVersion {
            get { return new VersionInfo() { MajorVersion = 2, MinorVersion = 0, ReleaseVersion = 2, OptionalVersion = 0 }; }
        }

        public ushort GetModifiedEEPromUpdateIndexAddress() {
            return 0x6F5A;
        }

        public bool OnWriteEEPromAddress(CommonDevice device, ushort eepromAddress, byte[] bytesWritten) {
            return eepromAddress < 0x40;
        }

        public ushort CalculateModifiedEEPromUpdateIndex(ushort valueRead) {
            // For example, 12000 stays 12000, 500 becomes 10000, and 0xFFFF (65535) also becomes
            // 10000 even though it passes the first test.
            return (ushort)((valueRead >= 10000 && valueRead != 0xffff) ? valueRead : 10000);
        }

        public IEnumerable<CommonDeviceAssetGroup> OnGenerateModifiedAssetGroup(IEnumerable<CommonDeviceAssetGroup> originalAssetGroups) {
            return originalAssetGroups;
        }
        #endregion
    }
}
