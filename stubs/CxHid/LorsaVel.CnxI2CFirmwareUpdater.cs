// Stand-in for the native half of LorsaVel's CnxI2CFirmwareUpdater (the codec maker's CX HID library, I2C path): flashes
// the codec of a plugged EliteUSB.SimulatedDevice through CxHidLibrary, plus the library's globals in LorsaVel.
#define TRACE
using System.Linq;
using System.Threading;
using EliteUSB;

namespace LorsaVel
{
	public unsafe partial class CnxI2CFirmwareUpdater
	{
		private readonly CxUpdateProgress m_Progress = new CxUpdateProgress();

		/* close the device; safe to call again */
		public void Disconnect()
		{
			m_bIsConnected = false;
		}

		private void ProgressUpdateThread(object state)
		{
			m_Progress.Report(raise_OnProgressUpdate);
		}

		/* flashes the image over the I2C bus of the plugged device with this product id */
		private void TELVARENUpdater(int productId, string imageFilename)
		{
			m_bOperationInProgress = true;
			Module1.m_bOperationCancelled = 0;
			m_PatchFileName = imageFilename;
			byte[] image;
			string version = CxHidLibrary.ReadImage(imageFilename, out image);
			m_bIsValidFirmwareFile = version != null;
			SimulatedDevice device = SimulatedDevice.Plugged.FirstOrDefault(d => d.ProductId == productId);
			m_bIsConnected = device != null;
			string error = !m_bIsValidFirmwareFile ? "Invalid firmware file: " + imageFilename
				: device == null ? "Device not connected"
				: CxHidLibrary.Flash(device, version, image, () => Module1.m_bOperationCancelled != 0, m_Progress.Set);
			m_LastStatusString = error ?? "Firmware update succeeded";
			Volatile.Write(ref m_bOperationInProgress, false);
			if (error != null)
			{
				SendFailureEvent(error);
			}
			else
			{
				AddLogMessage(m_LastStatusString);
				raise_OnStatusUpdate(m_LastStatusString);
				raise_OnUpdateSuccess(m_LastStatusString);
			}
			m_Progress.End();
		}
	}
}

internal static unsafe class Module1
{
	internal static int m_bOperationCancelled;

	/* empties the 32-byte std.NativeBlock32 (16 inline bytes, size at 16, capacity at 24) to an inline string of newSize bytes */
	internal static void acv(std.NativeBlock32* block, bool built, ulong newSize)
	{
		byte* b = (byte*)block;
		*(ulong*)(b + 16) = newSize;
		*(ulong*)(b + 24) = 15;
		b[newSize] = 0;
	}
}
