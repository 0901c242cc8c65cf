/*
 * Provides a 24-byte value struct whose static methods move one buffer into another or release one
 * through Module1 calls, an exception type, and a process-wide stack of EventHandler callbacks.
 * The static constructor creates one shared lock and the single ModuleUninitializer, which
 * subscribes to unload events; AddHandler pushes callbacks under that lock, and
 * SingletonDomainUnload runs them under the same lock when an event fires.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.Permissions;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using System.Threading;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 24)]
	[NativeCppClass]
	[UnsafeValueType]
	internal struct NativeBuffer
	{
		/// <summary>
		/// Target's ints at byte offsets 16 and 20 are zeroed before target reaches the two Module1
		/// calls, so those calls see them cleared.
		/// </summary>
		[SpecialName]
        public static unsafe void MoveConstruct(NativeBuffer* target, NativeBuffer* source)
        {
            *(int*)((byte*)target + 16) = 0;
            *(int*)((byte*)target + 20) = 0;
            Module1.aov(target, false, 0u);
            Module1.aot(target, source, 0u, uint.MaxValue);
        }

		[SpecialName]
        public static unsafe void ReleaseBuffer(NativeBuffer* buffer)
        {
            Module1.aov(buffer, true, 0u);
        }
    }
}
namespace b
{
    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : Exception
    {
        public OpenMPWithMultipleAppdomainsException()
        {
        }
        
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        
    }
    internal class ModuleUninitializer : Stack
    {
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool lockTaken;
            object lockObject = ModuleUninitializer.@lock;
            lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // Monitor.Enter sets lockTaken only once the lock is held, so the finally block
                // releases it only when it was actually acquired.
                Monitor.Enter(lockObject, ref lockTaken);
                // The handler is prepared at registration so it can run inside the constrained
                // region during unload.
                RuntimeHelpers.PrepareDelegate(handler);
                base.Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }
        }
        
		[SecurityCritical]
        static ModuleUninitializer()
        {
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }
        
        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler unloadHandler = new EventHandler(SingletonDomainUnload);
            // One handler covers both domain unload and process exit.
            AppDomain.CurrentDomain.DomainUnload += unloadHandler;
            AppDomain.CurrentDomain.ProcessExit += unloadHandler;
        }
        
        [PrePrepareMethod]
        [SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lockTaken);
                // Stack enumerates last-in first-out, so the most recently added handler runs
                // first; handlers are never popped.
                foreach (EventHandler handler in this)
                {
                    handler(source, arguments);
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
        
        private static object @lock;
        
        internal static ModuleUninitializer _ModuleUninitializer;
    }
}
