#define TRACE
using System;
using System.Threading;
using System.Diagnostics;
using System.Runtime.InteropServices;

public delegate void ProgressDel(float progress);
public delegate void StatusDel(string status);
public delegate void FailureDel(string failure);
public delegate void SuccessDel(string success);

namespace SolraVel
{
    public partial class CnxFirmwareUpdater : IDisposable
    {
        // Notify the UI of a progress updated
        public event ProgressDel OnProgressUpdate;
        // Notify the UI of a status message
        public event StatusDel OnStatusUpdate;
        // Notify the UI of a firmware/patch update failure
        public event FailureDel OnUpdateFailure;
        // Notify the UI of a firmware/patch update success
        public event SuccessDel OnUpdateSuccess;

        private unsafe ICxAudioHidDev* m_pHidDev;
        private _CXHID_AUDIO_DEVTYPE m_device;
        private unsafe void * m_MutexHidLib;
        private unsafe char * patchFileName;

        private bool m_bIsConnected;
        private bool m_bIsValidFirmwareFile;
        private bool m_bOperationInProgress;
        private bool m_isCapeFirmwareFile;
        private string m_PatchFileName;
        private string m_CurrentSerialNumber;
        private string m_CurrentFirmwareVersionString;
        private string m_CurrentPatchVersionString;
        private string m_CurrentProductString;
        private string m_LastStatusString;

        /* Cancel a firmware update operation in progress */
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Cancel()
        {
            // Raising the shared flag alone does not stop anything; the background loop is
            // expected to poll it and exit, after which the wait below ends.
            Module1.m_bOperationCancelled = 1;			// cancel the background run loop
            while(Volatile.Read(ref m_bOperationInProgress));  // wait for th background to wind down an exit
            Disconnect();
            return true;
        }

        /* return current version strings */
        public string GetCurrentValidVersionString()
        {
            // Reset on every call so the flag only stays true when the current device is the CAPE
            // type handled below.
            m_isCapeFirmwareFile = false;
		    // Only the handset, Cygnet and Nyx types report a value read from the device; every
		    // other type returns a fixed placeholder string, so callers cannot tell those devices
		    // apart by version.
		    switch(m_device)
		    {
			    case _CXHID_AUDIO_DEVTYPE.CXAUDIO_DEVTYPE_UNKNOWN:	// Return a default version string
				    return "00-00-00";
			    case _CXHID_AUDIO_DEVTYPE.CXAUDIO_DEVTYPE_ANALOG_HANDSET:	// Return the patch firmware revision string for HS
                    return m_CurrentPatchVersionString;
			    case _CXHID_AUDIO_DEVTYPE.CXAUDIO_DEVTYPE_CALBELIA_BASE:		// Return a default version string
				    return "00-00-02";
			    case _CXHID_AUDIO_DEVTYPE.CXAUDIO_DEVTYPE_CYGNET_USB_DEVICE:	// Return the firmware revision string for CX & CX-BC
                    return m_CurrentFirmwareVersionString;
                case _CXHID_AUDIO_DEVTYPE.CXAUDIO_DEVTYPE_GENERIC_NOVOICE:	// Return a default version string
				    return "00-00-04";
			    case _CXHID_AUDIO_DEVTYPE.CXAUDIO_DEVTYPE_CODELOC_SLAVE:	// Return a default version string
				    return "00-00-05";
			    case _CXHID_AUDIO_DEVTYPE.CXAUDIO_DEVTYPE_CYGNET_CENTRALIS_FX:		// Return a default version string
				    return "00-00-06";
			    case _CXHID_AUDIO_DEVTYPE.CXAUDIO_DEVTYPE_NYX_DEVICE:		// Return the firmware revision string for CAPE
				    m_isCapeFirmwareFile = true;
                    return m_CurrentFirmwareVersionString;
			    default:																// Return a default version string
				    return "00-00-08";
		    }
	    }
        /* return the current firmware version for display */
        public string GetCurrentFirmwareVersionString()
        {
            return m_CurrentFirmwareVersionString;
        }

        /* return the current patch version for display */
        public string GetCurrentPatchVersionString()
        {
            return m_CurrentPatchVersionString;
        }

        /* return the current product string for display */
        public string GetCurrentProductString()
        {
            return m_CurrentProductString;
        }

        /* return the last status string for display */
        public string GetLastStatusString()
        {
            return m_LastStatusString;
        }
        /* firmware file name and start the background thread */
        public void DoFirmwareUpdate(string filePath)
        {
            System.Diagnostics.Trace.TraceInformation("Starting DoFirmwareUpdate\n");
            // Both work items are queued to the thread pool and this method returns at once; the
            // file path reaches the worker as its state object.
            ThreadPool.QueueUserWorkItem(FirmwareUpdateThread, filePath);
            // Progress reporting runs on its own pool thread alongside the update, so the two may
            // start in either order.
            ThreadPool.QueueUserWorkItem(ProgressUpdateThread);
            Trace.TraceInformation("DoFirmwareUpdate Done!\n");
        }
        /* start the background thread */
        public void DoProgressUpdate()
        {
            ThreadPool.QueueUserWorkItem(ProgressUpdateThread);
        }



        /* implement the background thread to update the firmware file */
        unsafe private void FirmwareUpdateThread(object state)
        {
            
            // The state object must be the path string passed by DoFirmwareUpdate; any other type
            // makes this cast throw on the pool thread.
            String inputFilePath = (String)state;
            System.Diagnostics.Trace.TraceInformation("Starting FirmwareUpdateThread\n");
          
            
            // An invalid patch file skips the device operation entirely, but Disconnect still runs
            // below.
            if (IsPatchFileValid(inputFilePath))
            {
                // begin communications with the device
                EepromOperation(3);
            }
            

            // Runs whether or not the update was attempted, so the device link is released at the
            // end of every worker run.
            Disconnect();
            
        }

        void AddLogMessage(String msg)
        {
            Trace.TraceInformation(msg);
        }

        void SendFailureEvent(String msg)
        {
            // Each handler is copied to a local before the null check, so a subscriber removed on
            // another thread cannot make the call hit null.
            StatusDel statusEvent = OnStatusUpdate;
            if (statusEvent != null)
            {
                // Runs on the worker thread, so UI subscribers must marshal to their own thread.
                statusEvent(msg); // notify the UI via delegate
            }
            // Failure subscribers are notified after status subscribers, with the same message.
            FailureDel failureEvent = OnUpdateFailure;
            if (failureEvent != null)
            {
                failureEvent(msg); // notify the UI via delegate
            }
            Trace.TraceInformation(msg);
        }
        
        /// <summary>
        /// Only the disposing path disconnects; there is no finalizer branch that frees the native
        /// handles.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                //Free Managed resources as necessary
                Trace.TraceInformation("TelvarenFirmwareUpdater: destruct");
                Disconnect();
            }
            
        }

        public void Dispose()
        {
            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            Dispose(true);
            // Called after Dispose(true) so the runtime skips finalization once cleanup has run.
            GC.SuppressFinalize(this);
        }
    }
}
