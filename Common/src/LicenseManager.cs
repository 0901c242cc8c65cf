/*
 * Maps a license key string to a newly built License with an access level, the device adapter IDs
 * it allows and an admin password. GetLicenseByKey sends each key to a private builder, and each
 * builder takes its password from a static map. Manufacturer licenses carry fixed device lists.
 * The full and consumer licenses are built from every value of CommonDeviceAdapterIds, so new enum
 * members are included without changes here.
 */
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Manages licensing per SelriMex's firmware and software needs.
    /// </summary>
    public class LicenseManager
    {
        /// <summary>
        /// GetLicenseByKey compares these with ==, which is ordinal and case-sensitive. Each
        /// constant is also a key of the password map.
        /// </summary>
        public const string KEY_SELRIMEX = "TB";
        public const string KEY_CONSUMER = "CSR";
        public const string KEY_ZALMERO = "TT";
        public const string KEY_DALBERO = "FCON";
        public const string KEY_INNOVATION = "INN";
        public const string KEY_ZENVEMEX = "ZENVEMEX";

        /// <summary>
        /// Any key not matched, including null or a key that differs only in case, falls through to
        /// the consumer license, as does a call with no argument. A new License object is built on
        /// every call.
        /// </summary>
        public static License GetLicenseByKey(string key = KEY_CONSUMER)
        {
            License license = null;
            if (key == KEY_SELRIMEX)
            {
                license = GenerateSelriMexLicense();
            }
            else if (key == KEY_DALBERO)
            {
                license = GenerateDalbeRoLicense();
            }
            else if (key == KEY_INNOVATION)
            {
                license = GenerateInnovationLicense();
            }
            else if (key == KEY_ZALMERO)
            {
                license = GenerateZalmeRoLicense();
            }
            else if (key == KEY_ZENVEMEX)
            {
                license = GenerateZenvemexLicense();
            }
            else
            {
                license = GenerateConsumerLicense();
            }

            return license;
        }

        private static License GenerateSelriMexLicense()
        {
            // The only Full-level license. It allows every CommonDeviceAdapterIds value, including
            // the four the consumer license leaves out.
            return new License(KEY_SELRIMEX, LicenseLevel.Full, (CommonDeviceAdapterIds[])
                System.Enum.GetValues(typeof(CommonDeviceAdapterIds))
                , ManufacturerPasswordMap[KEY_SELRIMEX]);
        }

        private static License GenerateDalbeRoLicense()
        {
            // Manufacturer lists name devices one by one, and a device can sit in more than one
            // list; Raptor and S600Pv2_Tx each appear under two keys.
            var deviceIds = new CommonDeviceAdapterIds[] {
                CommonDeviceAdapterIds.Raptor,
                CommonDeviceAdapterIds.Raptor_Tx
            };

            return new License(KEY_DALBERO, LicenseLevel.Manufacturer,
                deviceIds,ManufacturerPasswordMap[KEY_DALBERO]);
        }

        private static License GenerateZenvemexLicense()
        {
            // An adapter added to the enum later is not allowed here until it is listed.
            var deviceIds = new CommonDeviceAdapterIds[] {
                CommonDeviceAdapterIds.S600Xv2,
                CommonDeviceAdapterIds.ReS600Xv2,
                CommonDeviceAdapterIds.CA300Rx,
                CommonDeviceAdapterIds.CA300Tx,
                CommonDeviceAdapterIds.FlagshipRx,
                CommonDeviceAdapterIds.FlagshipTx,
                CommonDeviceAdapterIds.S600DDXv2,
                CommonDeviceAdapterIds.S6XPlusRx_Red,
                CommonDeviceAdapterIds.S6XPlusRx_Camo,
                CommonDeviceAdapterIds.S6XPlusRx_Teal,
                CommonDeviceAdapterIds.S6XPlusRx_Peach,
                CommonDeviceAdapterIds.S6XPlusTx_Red_GIP,
                CommonDeviceAdapterIds.S6XPlusTx_Red_HID,
                CommonDeviceAdapterIds.S6XPlusTx_Camo_GIP,
                CommonDeviceAdapterIds.S6XPlusTx_Camo_HID,
                CommonDeviceAdapterIds.S6XPlusTx_Teal_GIP,
                CommonDeviceAdapterIds.S6XPlusTx_Teal_USB,
                CommonDeviceAdapterIds.S6XPlusTx_Peach_GIP,
                CommonDeviceAdapterIds.S6XPlusTx_Peach_USB,
                CommonDeviceAdapterIds.S6XPlusRx,
                CommonDeviceAdapterIds.S6XPlusTx,
                CommonDeviceAdapterIds.S6XPlusTx_GIP,
                CommonDeviceAdapterIds.S6XMinusRx,
                CommonDeviceAdapterIds.S6XMinusTx_GIP,
                CommonDeviceAdapterIds.S6XMinusTx_HID,
                CommonDeviceAdapterIds.S6XMinusRx_White,
                CommonDeviceAdapterIds.S6XMinusTx_White_GIP,
                CommonDeviceAdapterIds.S6XMinusTx_White_HID
            };

            return new License(KEY_ZENVEMEX, LicenseLevel.Manufacturer,
                deviceIds, ManufacturerPasswordMap[KEY_ZENVEMEX]);
        }

        private static License GenerateZalmeRoLicense()
        {
            var deviceIds = new CommonDeviceAdapterIds[] {
                CommonDeviceAdapterIds.Jetta,
                CommonDeviceAdapterIds.Reight,
                CommonDeviceAdapterIds.Raptor,
                CommonDeviceAdapterIds.ViperP,
                CommonDeviceAdapterIds.ViperX, 
                CommonDeviceAdapterIds.S700Xv2,
                CommonDeviceAdapterIds.S700Pv2_Rx,
                CommonDeviceAdapterIds.Quick7P_Rx,
                CommonDeviceAdapterIds.Quick7X,
                CommonDeviceAdapterIds.Quick7MXPRx,
                CommonDeviceAdapterIds.Quick7MXPWorks,
                CommonDeviceAdapterIds.Quick7MXPWorksBlue,
                CommonDeviceAdapterIds.Quick7MXPTx,
                CommonDeviceAdapterIds.Quick7MXPRx_Blue,
                CommonDeviceAdapterIds.Quick7MXPTx_Blue_HID,
                CommonDeviceAdapterIds.S700Pv2_Tx,
                CommonDeviceAdapterIds.S600Pv2_Tx,
                CommonDeviceAdapterIds.S700GPv2_Tx,
                CommonDeviceAdapterIds.Quick7MPPTx,
                CommonDeviceAdapterIds.Quick7MPPTx_PS
            };

            return new License(KEY_ZALMERO, LicenseLevel.Manufacturer, 
                deviceIds,ManufacturerPasswordMap[KEY_ZALMERO]);
        }


        private static License GenerateInnovationLicense()
        {
            var deviceIds = new CommonDeviceAdapterIds[] {
                CommonDeviceAdapterIds.LongBowTx,
                CommonDeviceAdapterIds.LongBowRx,
                CommonDeviceAdapterIds.S600Pv2_Rx,
                CommonDeviceAdapterIds.ReS600Pv2_Rx,
                CommonDeviceAdapterIds.S600Pv2_Tx,
                CommonDeviceAdapterIds.PerformanceRx,
                CommonDeviceAdapterIds.PerformanceTx,
                CommonDeviceAdapterIds.S600DDPv2_Rx,
                CommonDeviceAdapterIds.S600GPv2_Tx,
                CommonDeviceAdapterIds.S6PPlusRx,
                CommonDeviceAdapterIds.S6PPlusTx_HID,
                CommonDeviceAdapterIds.S6PPlusTx_PS,
                CommonDeviceAdapterIds.S6PMinus_Rx,
                CommonDeviceAdapterIds.S6PMinus_Tx,
                CommonDeviceAdapterIds.HaloPRx,
                CommonDeviceAdapterIds.HaloPTx,
                CommonDeviceAdapterIds.HaloXRx,
                CommonDeviceAdapterIds.HaloXTx
            };

            return new License(KEY_INNOVATION, LicenseLevel.Manufacturer,
                deviceIds, ManufacturerPasswordMap[KEY_INNOVATION]);
        }

        private static License GenerateConsumerLicense()
        {
            // Starts from every enum value and drops four fixed ones, so an enum with 60 distinct
            // members gives 56 allowed devices. AddLast keeps the enum's order.
            var allowedDeviceIds = (CommonDeviceAdapterIds[])System.Enum.GetValues(typeof(CommonDeviceAdapterIds));

            LinkedList<CommonDeviceAdapterIds> deviceList = new LinkedList<CommonDeviceAdapterIds>();

            foreach (var deviceId in allowedDeviceIds)
            {
                if (deviceId != CommonDeviceAdapterIds.Hypersound1000_Tx && deviceId != CommonDeviceAdapterIds.GlockATx && deviceId != CommonDeviceAdapterIds.PMDT && deviceId != CommonDeviceAdapterIds.SquirtGun)
                {
                    deviceList.AddLast(deviceId);
                }
            }

            return new License(KEY_CONSUMER, LicenseLevel.Consumer,
                deviceList, ManufacturerPasswordMap[KEY_CONSUMER]);
        }

        /// <summary>
        /// Has an entry for every key constant, and each builder indexes it with its own key, so no
        /// lookup here throws KeyNotFoundException. The constants are compile-time values, so
        /// initialization order is not an issue.
        /// </summary>
        private static readonly Dictionary<string, string> ManufacturerPasswordMap = new Dictionary<string, string>
        {
            {KEY_SELRIMEX, "<ADMIN_PASSWORD_TB>"},
            {KEY_CONSUMER, "<ADMIN_PASSWORD_CSR>"},
            {KEY_DALBERO, "<ADMIN_PASSWORD_FCON>"},
            {KEY_INNOVATION, "<ADMIN_PASSWORD_INN>"},
            {KEY_ZALMERO, "<ADMIN_PASSWORD_TT>"},
            {KEY_ZENVEMEX, "<ADMIN_PASSWORD_ZENVEMEX>"}
        };

    }
}
