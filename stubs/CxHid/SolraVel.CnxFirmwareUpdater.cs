// Stand-in for the native half of SolraVel's CnxFirmwareUpdater (the codec maker's CX HID library): connects to the
// codec of a plugged EliteUSB.SimulatedDevice and flashes it through CxHidLibrary.
#define TRACE
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using EliteUSB;

namespace SolraVel
{
    public partial class CnxFirmwareUpdater
    {
        private SimulatedDevice m_SimulatedDevice;
        private string m_ImageVersion;
        private byte[] m_Image;
        private readonly CxUpdateProgress m_Progress = new CxUpdateProgress();

        /* open the codec of the device with these ids and read its type and version strings */
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ConnectToDevice(int productId, int vendorId)
        {
            SimulatedDevice device = SimulatedDevice.Find(vendorId, productId);
            m_SimulatedDevice = device;
            m_bIsConnected = device != null;
            if (m_bIsConnected)
            {
                m_device = (_CXHID_AUDIO_DEVTYPE)device.CnxDeviceType;
                m_CurrentFirmwareVersionString = device.CnxFirmwareVersion;
                m_CurrentPatchVersionString = device.CnxPatchVersion;
                m_CurrentProductString = device.ProductString;
            }
            return m_bIsConnected;
        }

        /* close the codec; safe to call again, also from the update's event handlers */
        public void Disconnect()
        {
            m_bIsConnected = false;
            m_SimulatedDevice = null;
        }

        void ProgressUpdateThread(object state)
        {
            m_Progress.Report(progress => OnProgressUpdate?.Invoke(progress));
        }

        bool IsPatchFileValid(string filePath)
        {
            m_PatchFileName = filePath;
            m_ImageVersion = CxHidLibrary.ReadImage(filePath, out m_Image);
            m_bIsValidFirmwareFile = m_ImageVersion != null;
            if (!m_bIsValidFirmwareFile)
            {
                m_LastStatusString = "Invalid firmware file: " + filePath;
                SendFailureEvent(m_LastStatusString);
                m_Progress.End();
            }
            return m_bIsValidFirmwareFile;
        }

        /* write the checked patch file to the codec */
        void EepromOperation(int operation)
        {
            m_bOperationInProgress = true;
            Module1.m_bOperationCancelled = 0;
            SimulatedDevice device = m_SimulatedDevice;
            string error = device == null ? "Device not connected" : CxHidLibrary.Flash(device, m_ImageVersion, m_Image, () => Module1.m_bOperationCancelled != 0, m_Progress.Set);
            m_LastStatusString = error ?? "Firmware update succeeded";
            Volatile.Write(ref m_bOperationInProgress, false);
            if (error != null)
            {
                SendFailureEvent(error);
            }
            else
            {
                AddLogMessage(m_LastStatusString);
                OnStatusUpdate?.Invoke(m_LastStatusString);
                OnUpdateSuccess?.Invoke(m_LastStatusString);
            }
            m_Progress.End();
        }
    }
}
