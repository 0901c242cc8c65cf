using Common;
using Common.ApiDevices.Cnx;
using Common.ApiDevices.TwoPointFive;
using EliteUSB;
using SolraVel;
using Xunit;

namespace Tests
{
    public class DeviceTests
    {
        private const int Vid = 0x10F5;

        [Fact]
        public void CnxValidVersionDependsOnTheCodecType()
        {
            SimulatedDevice codec = SimulatedDevice.Plug(Vid, 0x2185);
            codec.CnxFirmwareVersion = "03-01-00";
            codec.CnxPatchVersion = "00-07-02";
            CnxFirmwareUpdater updater = new CnxFirmwareUpdater();
            string ValidVersion(int codecType)
            {
                codec.CnxDeviceType = codecType;
                Assert.True(updater.ConnectToDevice(0x2185, Vid));
                return updater.GetCurrentValidVersionString();
            }
            try
            {
                Assert.Equal("00-07-02", ValidVersion(1));  // analog handset: its patch version
                Assert.Equal("03-01-00", ValidVersion(3));  // Cygnet USB device: its firmware version
                Assert.Equal("00-00-02", ValidVersion(2));  // Calbelia base: a fixed string
            }
            finally
            {
                codec.Unplug();
            }
        }

        [Fact]
        public void FactoryCreatesTheAdapterMappedToAnIdAndRefusesExplicitlyUnsupportedProductIds()
        {
            ICommonDeviceAdapter headset = CommonDeviceAdapterFactory.CreateAdapter(CommonDeviceAdapterIds.S6XMinusRx, true);
            Assert.IsType<S6XMinusRx>(headset);
            Assert.Equal(CommonDeviceAdapterIds.S6XMinusRx, headset.AdapterId);
            Assert.True(headset.IsBootloader);
            Assert.IsType<S6XMinusTx_HID>(CommonDeviceAdapterFactory.CreateAdapter(CommonDeviceAdapterIds.S6XMinusTx_HID, false));
            Assert.IsType<Dagger>(CommonDeviceAdapterFactory.CreateAdapter(CommonDeviceAdapterIds.Dagger, false));

            Assert.True(CommonDeviceAdapterFactory.IsDeviceExplicitlyNotSupported(544));
            Assert.False(CommonDeviceAdapterFactory.IsDeviceExplicitlyNotSupported(new Dagger().ApplicationId));
        }
    }
}
