/*
 * Runs a device firmware update on thread-pool workers and reports back through four multicast
 * events: progress as a float, status text, failure and success. DoFirmwareUpdate queues the
 * update and a progress worker and returns at once. Cancel sets a module-wide cancel flag, spins
 * until the in-progress flag clears, then disconnects; Dispose also ends in Disconnect. Handler
 * lists change under a lock on the instance, while raises read a snapshot without locking.
 * Alongside sit a stack of handlers run when the domain unloads or the process exits, and many
 * field-less structs that carry only a native byte size.
 */
#define TRACE

using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using System.Threading;

namespace LorsaVel {

	public unsafe partial class CnxI2CFirmwareUpdater : IDisposable
	{

		/// <summary>
		/// Backing delegate for OnProgressUpdate; null until a handler is added, and the accessors
		/// replace it with a newly combined delegate instead of changing it in place.
		/// </summary>
		private ProgressDel m_OnProgressUpdate;

		private StatusDel m_OnStatusUpdate;

		private FailureDel m_OnUpdateFailure;

		private SuccessDel m_OnUpdateSuccess;

		/// <summary>
		/// Only seeds m_LastStatusString with "OK"; nothing is opened here, so handlers can be
		/// attached before any update starts.
		/// </summary>
		public CnxI2CFirmwareUpdater()
		{
			Trace.TraceInformation("TelvarenFirmwareUpdater: constructed");
			m_LastStatusString = "OK";
		}

		/// <summary>
		/// Reached only through Dispose(true); all teardown is left to Disconnect.
		/// </summary>
		private void Destroy()
		{
			Trace.TraceInformation("TelvarenFirmwareUpdater: destruct");
			Disconnect();
		}

		/// <summary>
		/// The cancel flag is set before the wait so the running operation can see it and stop; the
		/// caller is then blocked, using CPU, until m_bOperationInProgress reads false, and only
		/// then disconnects. Always returns true, marshalled as a one-byte value.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Cancel()
		{
			Module1.m_bOperationCancelled = 1;
			// Volatile.Read forces a fresh read on each pass; a plain read could be hoisted out of
			// the loop by the JIT and spin forever.
			while (Volatile.Read(ref m_bOperationInProgress)) { }
			Disconnect();
			return true;
		}

		/// <summary>
		/// Returns once both items are queued, so the trailing "Done" trace means queued, not
		/// finished; results arrive later through the events. The two workers run on pool threads
		/// in no set order, and a null filename is passed on unchecked.
		/// </summary>
		public void DoFirmwareUpdate(string imageFilename)
		{

			Trace.TraceInformation("Starting DoFirmwareUpdate\n");
			ThreadPool.QueueUserWorkItem(
				new WaitCallback( FirmwareUpdateThread ),
				imageFilename
			);
			ThreadPool.QueueUserWorkItem(
				new WaitCallback( ProgressUpdateThread )
			);
			Trace.TraceInformation("DoFirmwareUpdate Done!\n");
		}

		/// <summary>
		/// Queues only the progress worker, with null state, so progress can be reported without
		/// starting an update.
		/// </summary>
		public void DoProgressUpdate()
		{

			ThreadPool.QueueUserWorkItem(
				new WaitCallback(ProgressUpdateThread)
			);

		}

		public event ProgressDel OnProgressUpdate
        {
			// Synchronized on an instance accessor locks this object, so concurrent adds and
			// removes cannot lose each other's change; removing a handler not in the list leaves
			// it unchanged, and removing the last one yields null.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
            {
				m_OnProgressUpdate = (ProgressDel)Delegate.Combine(m_OnProgressUpdate, value);
            }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
            {
				m_OnProgressUpdate = (ProgressDel)Delegate.Remove(m_OnProgressUpdate, value);
			}
		}

		[SpecialName]
		protected void raise_OnProgressUpdate(float value0)
		{
			// Copying the field first means a handler removed on another thread between the check
			// and the call cannot cause a null reference. Handlers run synchronously on the
			// raising thread, which for the workers is a pool thread.
			ProgressDel onProgressUpdate = m_OnProgressUpdate;
			if (onProgressUpdate != null)
			{
				onProgressUpdate(value0);
			}
		}

		public event StatusDel OnStatusUpdate
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnStatusUpdate = (StatusDel)Delegate.Combine(m_OnStatusUpdate, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnStatusUpdate = (StatusDel)Delegate.Remove(m_OnStatusUpdate, value);
			}
		}

		[SpecialName]
		protected void raise_OnStatusUpdate(string value0)
		{
			StatusDel onStatusUpdate = m_OnStatusUpdate;
			if (onStatusUpdate != null)
			{
				onStatusUpdate(value0);
			}
		}

		public event FailureDel OnUpdateFailure
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnUpdateFailure = (FailureDel)Delegate.Combine(m_OnUpdateFailure, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnUpdateFailure = (FailureDel)Delegate.Remove(m_OnUpdateFailure, value);
			}
		}

		[SpecialName]
		protected void raise_OnUpdateFailure(string value0)
		{
			FailureDel onUpdateFailure = m_OnUpdateFailure;
			if (onUpdateFailure != null)
			{
				onUpdateFailure(value0);
			}
		}

		public event SuccessDel OnUpdateSuccess
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m_OnUpdateSuccess = (SuccessDel)Delegate.Combine(m_OnUpdateSuccess, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m_OnUpdateSuccess = (SuccessDel)Delegate.Remove(m_OnUpdateSuccess, value);
			}
		}

		[SpecialName]
		protected void raise_OnUpdateSuccess(string value0)
		{
			SuccessDel onUpdateSuccess = m_OnUpdateSuccess;
			if (onUpdateSuccess != null)
			{
				onUpdateSuccess(value0);
			}
		}

        /// <summary>
        /// Raw native pointers, not SafeHandles, so the garbage collector never releases what they
        /// point to.
        /// </summary>
        protected void* WriteHandle;

		protected void* ReadHandle;

		private char* patchFileName;

		private bool m_bIsConnected = false;

		private bool m_bIsValidFirmwareFile = false;

		/// <summary>
		/// Read by Cancel from another thread; Cancel waits for this to be false, so it must be
		/// cleared when an operation ends or Cancel never returns.
		/// </summary>
		private bool m_bOperationInProgress = false;

		private bool m_isCapeFirmwareFile = false;

		private string m_PatchFileName;

		private string m_CurrentSerialNumber;

		private string m_CurrentFirmwareVersionString;

		private string m_CurrentPatchVersionString;

		private string m_CurrentProductString;

		/// <summary>
		/// Starts as "OK" from the constructor.
		/// </summary>
		private string m_LastStatusString;

		/// <summary>
		/// The state is cast straight to string, so queuing any other type throws
		/// InvalidCastException on the pool thread.
		/// </summary>
		private void FirmwareUpdateThread(object state)
		{
			string imageFilename = (string)state;
			Trace.TraceInformation("Starting FirmwareUpdateThread\n");
			// 11620 is passed through unchanged to TELVARENUpdater along with the image path.
			TELVARENUpdater(11620, imageFilename);
			// Disconnect runs after every return from TELVARENUpdater, success or failure, so the
			// device is always released when the worker ends normally; an exception escaping
			// TELVARENUpdater skips it.
			Disconnect();
		}

		/// <summary>
		/// Goes to trace listeners only; no event is raised.
		/// </summary>
		private void AddLogMessage(string msg)
		{
			Trace.TraceInformation(msg);
		}

		/// <summary>
		/// Raises status first, then failure, with the same text, then traces it. Each list is
		/// snapshotted like the raise methods, and a throwing status handler stops the failure
		/// handlers and the trace.
		/// </summary>
		private void SendFailureEvent(string msg)
		{
			StatusDel onStatusUpdate = m_OnStatusUpdate;
			if (onStatusUpdate != null)
			{
				onStatusUpdate(msg);
			}
			FailureDel onUpdateFailure = m_OnUpdateFailure;
			if (onUpdateFailure != null)
			{
				onUpdateFailure(msg);
			}
			Trace.TraceInformation(msg);
		}

		/// <summary>
		/// Only the disposing path does work; false does nothing.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				Destroy();
			}
		}

		/// <summary>
		/// Each call runs Destroy and Disconnect again, so repeated Dispose calls repeat the
		/// teardown.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

	}
}
namespace std
{
	/// <summary>
	/// 32-byte block with no managed fields; InitializeBlock hands its address to Module1.acv with
	/// true and zero.
	/// </summary>
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 32)]
	[UnsafeValueType]
	internal struct NativeBlock32
	{
		[SpecialName]
		public unsafe static void InitializeBlock(NativeBlock32* block)
		{
			Module1.acv(block, true, 0ul);
		}
	}
}
namespace b
{
	/// <summary>
	/// Singleton stack of EventHandlers run at shutdown; Stack enumerates newest first, so handlers
	/// run in reverse order of registration.
	/// </summary>
	internal class ModuleUninitializer : Stack
	{
        /// <summary>
        /// Created in the static constructor before the instance, so it exists before AddHandler or
        /// the unload callback can take it.
        /// </summary>
        private static object @lock;

		internal static ModuleUninitializer _ModuleUninitializer;

		/// <summary>
		/// PrepareDelegate compiles the handler ahead of time so it can run in the shutdown path
		/// without JIT work; lockTaken ensures the finally releases the lock only if Enter
		/// succeeded.
		/// </summary>
		[SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
		{
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(@lock, ref lockTaken);
				RuntimeHelpers.PrepareDelegate(handler);
				Push(handler);
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(@lock);
				}
			}
		}

		[SecurityCritical]
		static ModuleUninitializer()
		{
			@lock = new object();
			ModuleUninitializer._ModuleUninitializer = new ModuleUninitializer();
		}

		/// <summary>
		/// The same handler is attached to DomainUnload and ProcessExit, so the stack runs whether
		/// the domain unloads or the process exits.
		/// </summary>
		[SecuritySafeCritical]
		private ModuleUninitializer()
		{
			EventHandler unloadHandler = SingletonDomainUnload;
			AppDomain.CurrentDomain.DomainUnload += unloadHandler;
			AppDomain.CurrentDomain.ProcessExit += unloadHandler;
		}

		/// <summary>
		/// The lock is held for the whole walk, so AddHandler on another thread waits. A throwing
		/// handler stops the rest, while the finally blocks still dispose the enumerator and
		/// release the lock. The stack is not cleared, so a second invocation runs every handler
		/// again.
		/// </summary>
		[SecurityCritical]
		[PrePrepareMethod]
		private void SingletonDomainUnload(object source, EventArgs arguments)
		{
			bool lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				RuntimeHelpers.PrepareConstrainedRegions();
				Monitor.Enter(@lock, ref lockTaken);
				IEnumerator enumerator = GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						((EventHandler)enumerator.Current).Invoke(source, arguments);
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(@lock);
				}
			}
		}
	}
	[Serializable]
	internal class OpenMPWithMultipleAppdomainsException : Exception
	{
		/// <summary>
		/// This serialization constructor lets the Serializable exception be rebuilt when
		/// deserialized.
		/// </summary>
		protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public OpenMPWithMultipleAppdomainsException()
		{
		}
	}
}
/// <summary>
/// Field-less struct whose whole content is the Size byte count; it and the following blocks of 35
/// to 134 bytes reserve native memory of that length, and UnsafeValueType marks each as holding an
/// unmanaged buffer that could overflow.
/// </summary>
[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 130)]
internal struct OpaqueBlock130
{
}
[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 134)]
internal struct OpaqueBlock134
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 35)]
[UnsafeValueType]
internal struct OpaqueBlock35
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 36)]
[UnsafeValueType]
internal struct OpaqueBlock36
{
}
[UnsafeValueType]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 37)]
internal struct OpaqueBlock37
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 38)]
[UnsafeValueType]
internal struct OpaqueBlock38
{
}
[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 39)]
internal struct OpaqueBlock39
{
}
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
internal struct OpaqueBlock40
{
}
[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 41)]
internal struct OpaqueBlock41
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 42)]
[UnsafeValueType]
internal struct OpaqueBlock42
{
}
[StructLayout(LayoutKind.Sequential, Size = 43)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock43
{
}
[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 47)]
internal struct OpaqueBlock47
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 49)]
[UnsafeValueType]
internal struct OpaqueBlock49
{
}
[StructLayout(LayoutKind.Sequential, Size = 50)]
[NativeCppClass]
[UnsafeValueType]
internal struct OpaqueBlock50
{
}
[StructLayout(LayoutKind.Sequential, Size = 51)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueBlock51
{
}
[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 62)]
internal struct OpaqueBlock62
{
}
[StructLayout(LayoutKind.Sequential, Size = 66)]
[UnsafeValueType]
[NativeCppClass]
internal struct OpaqueBlock66
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 68)]
[UnsafeValueType]
internal struct OpaqueBlock68
{
}
/// <summary>
/// Same field-less sizing, without UnsafeValueType, so these are not marked as overflow-prone
/// buffers.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
internal struct OpaqueWord20
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 44)]
internal struct OpaqueWord44
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct OpaqueWordAlt20
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct OpaqueWord28
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct OpaqueWord36
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 44)]
internal struct OpaqueWordAlt44
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct OpaqueWord12
{
}
/// <summary>
/// 64-byte record; the nested 32-byte EHParameters is a type declaration, not a field, so it adds
/// nothing to the outer size.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 64)]
internal struct EHExceptionRecord
{
	[NativeCppClass]
	[CLSCompliant(false)]
	[StructLayout(LayoutKind.Sequential, Size = 32)]
	public struct EHParameters
	{
	}
}
/// <summary>
/// Handler type for OnUpdateFailure; SendFailureEvent gives it the same text it gave the status
/// handlers.
/// </summary>
public delegate void FailureDel(string A_0);
/// <summary>
/// This and the next three are four-byte handle-sized placeholders with no readable fields.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HDC__
{
}
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct HINSTANCE__
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct HRSRC__
{
}
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
internal struct HWND__
{
}
/// <summary>
/// This and the next two are eight-byte placeholders.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct ICLRRuntimeHost
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct ICorRuntimeHost
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct IUnknown
{
}
/// <summary>
/// The float reaches handlers unchanged through raise_OnProgressUpdate; no range is enforced here.
/// </summary>
public delegate void ProgressDel(float A_0);
public delegate void StatusDel(string A_0);
public delegate void SuccessDel(string A_0);
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _Collvec
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct _Ctypevec
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 44)]
[UnsafeValueType]
internal struct _Cvtvec
{
}
[StructLayout(LayoutKind.Sequential, Size = 32)]
[UnsafeValueType]
[NativeCppClass]
internal struct _DEVPROPCOMPKEY
{
}
[UnsafeValueType]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct _DEVPROPKEY
{
}
/// <summary>
/// Explicit layout with no fields is only a 16-byte reservation.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 16)]
[UnsafeValueType]
[NativeCppClass]
internal struct _Dconst
{
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
}
[UnsafeValueType]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct _GUID
{
}
/// <summary>
/// Eight bytes in total; the nested half type is a declaration only and occupies no space.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 8)]
[NativeCppClass]
internal struct _LARGE_INTEGER
{
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	[NativeCppClass]
	internal struct LargeIntegerHalf
	{
	}
}
/// <summary>
/// 32 bytes in total; the nested unions and words are declarations, not fields, so they add nothing
/// to this size.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct _OVERLAPPED
{
	[NativeCppClass]
	[StructLayout(LayoutKind.Explicit, Size = 8)]
	internal struct OverlappedOffsetUnion
	{
		[NativeCppClass]
		[StructLayout(LayoutKind.Sequential, Size = 8)]
		internal struct OverlappedOffsetWord
		{
		}
	}
	[StructLayout(LayoutKind.Explicit, Size = 8)]
	[NativeCppClass]
	internal struct OverlappedHandleUnion
	{
		[NativeCppClass]
		[StructLayout(LayoutKind.Sequential, Size = 8)]
		internal struct OverlappedHandleWord
		{
		}
	}
}
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct _SECURITY_ATTRIBUTES
{
}
[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct _SP_DEVICE_INTERFACE_DATA
{
}
[UnsafeValueType]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct _SP_DEVICE_INTERFACE_DETAIL_DATA_W
{
}
[StructLayout(LayoutKind.Sequential, Size = 32)]
[NativeCppClass]
[UnsafeValueType]
internal struct _SP_DEVINFO_DATA
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 64)]
internal struct _TP_CALLBACK_ENVIRON_V1
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 72)]
internal struct _TP_CALLBACK_ENVIRON_V3
{
}
/// <summary>
/// The largest block here, 592 bytes, still with no readable fields.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 592)]
[UnsafeValueType]
[NativeCppClass]
internal struct _WIN32_FIND_DATAW
{
}
[UnsafeValueType]
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 16)]
internal struct __m128
{
}
[UnsafeValueType]
[NativeCppClass]
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal struct __m64
{
}
[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct __s_GUID
{
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct __type_info_node
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct _iobuf
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct _ldiv_t
{
}
[StructLayout(LayoutKind.Sequential, Size = 16)]
[UnsafeValueType]
[NativeCppClass]
internal struct _lldiv_t
{
}
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct _resource
{
}
[NativeCppClass]
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct _s__CatchableType
{
}
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
internal struct _s__RTTIBaseClassDescriptor2
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct _s__RTTIClassHierarchyDescriptor
{
}
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct _s__RTTICompleteObjectLocator2
{
}
[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
internal struct _s__ThrowInfo
{
}
[StructLayout(LayoutKind.Sequential, Size = 8)]
[NativeCppClass]
internal struct OpaqueHandle8
{
}
[UnsafeValueType]
[StructLayout(LayoutKind.Sequential, Size = 24)]
[NativeCppClass]
internal struct id_2_name
{
}
/// <summary>
/// 152-byte opaque block; copying it moves the bytes without reading them.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 152)]
internal struct lconv
{
}
/// <summary>
/// 16-byte opaque block, field-less like the rest.
/// </summary>
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct localeinfo_struct
{
}
