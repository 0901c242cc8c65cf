using System;

namespace SkyUpdater
{
    /// <summary>
    /// Fixed USB identifiers, flash addresses and image file paths for the S700v2 headset and its
    /// receivers.
    /// </summary>
    class S700v2
    {
        /// <summary>
        /// Vendor ID of S700v2
        /// </summary>
        public static uint Vid
        {
            get { return VID; }
        }
        /// <summary>
        /// Product ID of S700v2
        /// </summary>
        public static uint PidX
        {
            get { return PID_X; }
        }
        /// <summary>
        /// Product ID of S700v2 in PC Mode
        /// </summary>
        public static uint PidP
        {
            get { return PID_P; }
        }
        /// <summary>
        /// Product ID of S700v2 in Quick Chat Mode 
        /// </summary>
        public static uint PidQuick7MPPRx
        {
            get { return PID_7MPPRx; }
        }
        public static uint PidQuick7MXPWorkRx
        {
            get { return PID_7MXPWorkRx; }
        }
        public static uint PidQuick7MXPWorkBlueRx
        {
            get { return PID_7MXPWorkBlueRx; }
        }
        /// <summary>
        /// Product ID of S700v2 during update process is in Bootloader Mode
        /// </summary>
        public static uint PidAvneraBootloader
        {
            get { return PID_BL; }
        }
        /// <summary>
        /// Vendor ID of S700v2 in Bootloader Mode
        /// </summary>
        public static uint VidAvneraBootloader
        {
            get { return VID_BL; }
        }
        /// <summary>
        /// Version of the latest Firmware are available in this Update Tool
        /// </summary>
        public static uint Version
        {
            get { return MAIN_VERSION; }
        }

        /// <summary>
        /// Two rows of three flash addresses; each row is indexed as [row, position].
        /// </summary>
        public static uint[,] addrs = 
        {
                { 0x38000, 0x48000, 0x11C000 }
                ,{ 0x21C000, 0x22C000, 0x300000 }
        };

        //S700v2 files
        private const string First_X_filesub = "C:/ProgramData/SelriMex/Shared/";
        /// <summary>
        /// The x and p image sets use the same folder and file names, so both resolve to the same
        /// three files.
        /// </summary>
        private static readonly string xBase = First_X_filesub;
        public static readonly string xDataFilename = xBase + "flash.cfs.bin"; //filename
        public static readonly string xParametersFilename = xBase + "flash1.cfs.bin"; //file
        public static readonly string xFirmwareFilename = xBase + "flash2.cfs.bin"; //file

        private const string First_p_filesub = "C:/ProgramData/SelriMex/Shared/";
        private static readonly string pBase = First_p_filesub;
        public static readonly string pDataFilename = pBase + "flash.cfs.bin";
        public static readonly string pParametersFilename = pBase + "flash1.cfs.bin";
        public static readonly string pFirmwareFilename = pBase + "flash2.cfs.bin";

        private const uint VID = 0x10F5;        //4341
        private const uint PID_X = 0x2189;      //8585 // S700 v2 Premium (In X-mode)
        private const uint PID_P = 0x218E;      //8590 // S700 v2 Premium (In PC-mode)
        private const uint PID_7MPPRx = 0x21FB; //8699 // Quick Chat 7-MPP
        private const uint PID_7MXPWorkRx = 0x2225; //8741 // Quick Chat 7-M
        private const uint PID_7MXPWorkBlueRx = 0x2227; //8743 // Quick Chat 7-M (blue)
        /// <summary>
        /// The device changes to this separate VID and PID while in bootloader mode, so both must
        /// be watched during an update.
        /// </summary>
        private const uint PID_BL = 0x526; //1318     // AVNERA in bootloader mode
        private const uint VID_BL = 0x170D; //5901      // AVNERA Bootloader VID
        /// <summary>
        /// The latest bundled firmware version, compared as a single unsigned number.
        /// </summary>
        private const uint MAIN_VERSION = 0x00B0BB40; //11582272
    }
}
