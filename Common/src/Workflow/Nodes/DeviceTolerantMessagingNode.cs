/*
 * Subclasses supply OnValidateStart and OnAttemptStarted and end each attempt with OnFinished,
 * OnErrored, OnTryAgain or OnTooManyAttempts, all of which report through the one WorkflowMessage
 * built in OnStart. The flags under attemptSync let that result come from the attempt's own thread
 * or later from a device callback. A retry asked for while OnAttemptStarted is still running is
 * left to the RunAttempts loop. One asked for after it has returned starts a fresh run at once.
 * Cancel also sets cancelEvent, which cuts short any OnWaitForDevice sleep.
 */
using System;
using System.Threading;

namespace Common.Workflow.Nodes
{
    /// <summary>
    /// A node that talks to a device in attempts. OnValidateStart runs first; an exception from it
    /// ends the node as errored with no attempt. Each attempt calls OnAttemptStarted, on a
    /// background thread unless RunsOnBackgroundThread says otherwise, and the first result an
    /// attempt reports counts: OnTryAgain starts the next attempt while attempts remain
    /// (MaxAttempts is 5 at high tolerance, otherwise 3), then errors. OnTooManyAttempts errors at
    /// once. After cancellation no result is reported.
    /// </summary>
    public abstract class DeviceTolerantMessagingNode : WorkflowNode
    {
        /// <summary>
        /// OnWaitForDevice sleeps in slices of this length and reports progress after each slice.
        /// </summary>
        private const int WAIT_STEP_MS = 100;

        /// <summary>
        /// Guards attemptRunning, attemptResolved and retryPending, which both the attempt thread
        /// and callback threads touch.
        /// </summary>
        private readonly object attemptSync = new object();
        /// <summary>
        /// Stays set once Cancel has run, so every later OnWaitForDevice returns without waiting.
        /// </summary>
        private readonly ManualResetEvent cancelEvent = new ManualResetEvent(false);
        private bool attemptRunning;
        /// <summary>
        /// Set by an attempt's first result, so later results of the same attempt are ignored until
        /// RunAttempts clears it for the next attempt.
        /// </summary>
        private bool attemptResolved;
        private bool retryPending;
        /// <summary>
        /// The last reported progress, which RaiseErrored reuses so that an errored event carries
        /// the point the node had reached.
        /// </summary>
        private float progress;

        public CommonDevice Device { get; protected set; }

        public CommonDevice SecondDevice { get; protected set; }

        public WorkflowTolerance Tolerance { get; protected set; }

        public WorkflowMessage ProgressMessage { get; private set; }

        protected DeviceTolerantMessagingNode(CommonDevice device, WorkflowTolerance tolerance)
            : this(device, null, tolerance)
        {
        }

        protected DeviceTolerantMessagingNode(CommonDevice device, CommonDevice secondDevice, WorkflowTolerance tolerance)
        {
            Device = device;
            SecondDevice = secondDevice;
            Tolerance = tolerance;
        }

        protected virtual bool RunsOnBackgroundThread
        {
            get { return true; }
        }

        protected virtual WorkflowMessage OnCreateNodeMessage()
        {
            return new WorkflowMessage();
        }

        protected abstract void OnAttemptStarted();

        protected abstract Exception OnValidateStart();

        protected override void OnCopyContext(WorkflowContext context)
        {
            // The context's device replaces the constructor's device only when the context has
            // one.
            if(context.Device != null)
            {
                Device = context.Device;
            }
        }

        protected override void OnStart()
        {
            ProgressMessage = OnCreateNodeMessage();
            // The count of failed attempts restarts at 0 on every start.
            ProgressMessage.CurrentAttempt = 0;
            ProgressMessage.MaxAttempts = Tolerance == WorkflowTolerance.High ? 5 : 3;

            Exception validationError = OnValidateStart();
            if(validationError != null)
            {
                OnErrored(validationError);
                return;
            }

            StartAttempts();
        }

        public override void Cancel()
        {
            // Setting the event wakes an OnWaitForDevice that is running on the attempt thread.
            cancelEvent.Set();
            base.Cancel();
        }

        private void StartAttempts()
        {
            if(RunsOnBackgroundThread)
            {
                Thread attemptThread = new Thread(RunAttempts);
                // A background thread does not keep the process alive when it exits.
                attemptThread.IsBackground = true;
                attemptThread.Start();
            }
            else
            {
                RunAttempts();
            }
        }

        private void RunAttempts()
        {
            bool runAgain = true;
            while(runAgain)
            {
                lock(attemptSync)
                {
                    // Each pass starts unresolved, so the new attempt's first result counts.
                    attemptRunning = true;
                    attemptResolved = false;
                    retryPending = false;
                }

                try
                {
                    OnAttemptStarted();
                }
                catch(Exception ex)
                {
                    // An exception from the attempt counts as a failed attempt. Because
                    // attemptRunning is still true, any retry it earns only sets retryPending.
                    OnTryAgain(ex);
                }

                lock(attemptSync)
                {
                    attemptRunning = false;
                    // The loop repeats only for a retry deferred during this attempt, and never
                    // after cancellation.
                    runAgain = retryPending && !IsCancelled;
                }
            }
        }

        protected void OnProgress(float _progress)
        {
            // Progress is not checked against attemptResolved or cancellation, so it is still
            // reported after the attempt's result.
            progress = _progress;
            OnWorkflowNodeChanged(WorkflowEventType.Progress, ProgressMessage, _progress);
        }

        protected void OnDeviceChangeMode(float _progress)
        {
            progress = _progress;
            OnWorkflowNodeChanged(WorkflowEventType.ChangeDeviceMode, ProgressMessage, _progress);
        }

        protected void OnFinished()
        {
            if(ResolveAttempt())
            {
                OnWorkflowNodeChanged(WorkflowEventType.Finished, ProgressMessage, 1f);
            }
        }

        protected void OnErrored(Exception ex)
        {
            if(ResolveAttempt())
            {
                RaiseErrored(ex);
            }
        }

        protected void OnTooManyAttempts()
        {
            // Errors at once without counting the attempt, however many attempts remain.
            OnErrored(new Exception("Too many attempts."));
        }

        /// <summary>
        /// Counts the failed attempt. A retry asked for while the attempt is still running starts
        /// once it has returned.
        /// </summary>
        protected void OnTryAgain(Exception ex)
        {
            bool retryNow = false;
            lock(attemptSync)
            {
                if(attemptResolved || IsCancelled)
                {
                    return;
                }
                attemptResolved = true;

                // With MaxAttempts 3, the first two failures raise CurrentAttempt to 1 and then 2
                // and retry. The third reaches 3 and errors, so three attempts run in all.
                if(++ProgressMessage.CurrentAttempt < ProgressMessage.MaxAttempts)
                {
                    // The call came from inside OnAttemptStarted, so RunAttempts starts the next
                    // attempt once this one returns.
                    if(attemptRunning)
                    {
                        retryPending = true;
                        return;
                    }
                    retryNow = true;
                }
            }

            if(retryNow)
            {
                // Reached only after OnAttemptStarted has returned, for example from a device
                // callback. The new run starts outside the lock.
                StartAttempts();
            }
            else
            {
                RaiseErrored(ex);
            }
        }

        protected void OnWaitForDevice(int ms)
        {
            // With portion and seed both 0, every step reports progress 0.
            OnWaitForDevice(ms, 0f, 0f);
        }

        /// <summary>
        /// Waits ms unless cancelled, reporting progress from seed up to seed + portion.
        /// </summary>
        protected void OnWaitForDevice(int ms, float portion, float seed)
        {
            int waited = 0;
            // WaitOne returns true once Cancel has set the event, which ends the wait early. An ms
            // of 0 or less waits not at all.
            while(waited < ms && !cancelEvent.WaitOne(Math.Min(WAIT_STEP_MS, ms - waited)))
            {
                waited += Math.Min(WAIT_STEP_MS, ms - waited);
                // For ms 250, portion 0.5 and seed 0.2, the slices are 100, 100 and 50 ms, and
                // they report 0.4, 0.6 and 0.7.
                OnProgress(seed + portion * waited / ms);
            }
        }

        private bool ResolveAttempt()
        {
            lock(attemptSync)
            {
                if(attemptResolved || IsCancelled)
                {
                    return false;
                }
                attemptResolved = true;
                return true;
            }
        }

        private void RaiseErrored(Exception ex)
        {
            // The exception goes on the shared message, which the errored event carries.
            ProgressMessage.Exception = ex;
            OnWorkflowNodeChanged(WorkflowEventType.Errored, ProgressMessage, progress);
        }
    }
}
