/*
 * Checks the Messenger's delivery rules and the licence set up by BuildLicenseMap. The Messenger
 * tests each use their own instance, so no subscription leaks into the shared default one. A
 * handler is tied to the SynchronizationContext current when it subscribes. QueueContext keeps
 * posted callbacks until RunQueued and runs sent ones at once, so the test can tell queued
 * delivery from immediate delivery. The security-provider test saves and restores
 * WorkflowFactory's static provider around its changes.
 */
using System.Collections.Generic;
using System.Threading;
using BravoLio.Bridge.Model;
using BravoLio.Model;
using Common;
using Common.Messaging;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What of BravoLio's start loads under Mono: the Messenger its messages travel through, and
    /// BuildLicenseMap's licence, policy and security provider.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void Messenger_DeliversToTheHandlersOfTheKeyOnly()
        {
            var messenger = new Messenger();
            var received = new List<string>();
            System.EventHandler<MessengerEventArgs> onDialog = (s, e) => received.Add(e.Key + ":" + e.Message);
            messenger.Subscribe(MessageKeys.NAV_CHANGE_DIALOG, onDialog);
            messenger.Subscribe(MessageKeys.APP_CLOSE, (s, e) => received.Add("close"));

            messenger.Publish(MessageKeys.NAV_CHANGE_DIALOG, "None");
            // A key with no subscribers delivers nothing, and the test expects no exception even
            // when the publisher waits.
            messenger.Publish("NOBODY", "x", true);
            messenger.Unsubscribe(MessageKeys.NAV_CHANGE_DIALOG, onDialog);
            // After Unsubscribe, the dialog handler is not called. The close handler never
            // receives anything, because APP_CLOSE is never published.
            messenger.Publish(MessageKeys.NAV_CHANGE_DIALOG, "again");

            Assert.Equal(new[] { "NAV_CHANGE_DIALOG:None" }, received);
        }

        /// <summary>
        /// A handler subscribed on a UI-like context is queued there, unless the publisher waits
        /// (APP_CLOSING), which runs it before Publish returns.
        /// </summary>
        [Fact]
        public void Messenger_QueuesOnTheSubscribersContextUnlessThePublisherWaits()
        {
            var messenger = new Messenger();
            var context = new QueueContext();
            var received = new List<object>();
            SynchronizationContext previous = SynchronizationContext.Current;
            // The context is current only while subscribing; the handler stays tied to it after
            // the previous context is restored.
            SynchronizationContext.SetSynchronizationContext(context);
            messenger.Subscribe(MessageKeys.APP_CLOSING, (s, e) => received.Add(e.Message));
            SynchronizationContext.SetSynchronizationContext(previous);

            // Without waiting, delivery is posted to the queue, so nothing has arrived yet.
            messenger.Publish(MessageKeys.APP_CLOSING, 1);
            Assert.Empty(received);
            // Waiting sends the callback instead, so it runs before Publish returns, ahead of the
            // queued one.
            messenger.Publish(MessageKeys.APP_CLOSING, 2, true);
            Assert.Equal(new object[] { 2 }, received);
            context.RunQueued();
            // The queued first message runs only now, after the one that was waited for.
            Assert.Equal(new object[] { 2, 1 }, received);
        }

        [Fact]
        public void BuildLicenseMap_CsrIsTheConsumerLicenceWithItsNavigationPolicy()
        {
            // InitLicense fills the static License that is read next.
            BuildLicenseMap.InitLicense();
            License licence = BuildLicenseMap.License;

            Assert.Equal("CSR", licence.LicenseKey);
            Assert.Equal(LicenseLevel.Consumer, licence.Level);
            // The consumer level allows Input but not Settings, and offers no settings summary.
            Assert.True(BuildLicenseMap.IsNavigationAllowed(licence, ContentViews.Input));
            Assert.False(BuildLicenseMap.IsNavigationAllowed(licence, ContentViews.Settings));
            Assert.False(BuildLicenseMap.IsSettingsSumaryAvailable(licence));
        }

        /// <summary>
        /// The start hands WorkflowFactory the licence's provider, which opens external flash;
        /// WorkflowFactory's own default keeps it closed.
        /// </summary>
        [Fact]
        public void BuildLicenseMap_SecurityProviderOpensExternalFlashToWorkflowFactory()
        {
            ISecurityProvider previous = WorkflowFactory.SecurityProvider;
            // After null is set, the getter returns a default provider, and that provider keeps
            // external flash closed.
            WorkflowFactory.SecurityProvider = null;
            try
            {
                Assert.False(WorkflowFactory.SecurityProvider.IsExternalFlashAvailable());
                WorkflowFactory.SecurityProvider = BuildLicenseMap.ToSecurityProvider();
                Assert.True(WorkflowFactory.SecurityProvider.IsExternalFlashAvailable());
            }
            finally
            {
                // Restores the static provider, so later tests see the value it had before.
                WorkflowFactory.SecurityProvider = previous;
            }
        }

        private class QueueContext : SynchronizationContext
        {
            /// <summary>
            /// Only the callback is queued; the state is dropped, and RunQueued passes null.
            /// </summary>
            private readonly Queue<SendOrPostCallback> queued = new Queue<SendOrPostCallback>();

            public override void Post(SendOrPostCallback d, object state)
            {
                queued.Enqueue(d);
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                d(state);
            }

            public void RunQueued()
            {
                // Runs callbacks in the order they were posted until the queue is empty, including
                // any posted while it runs.
                while (queued.Count > 0)
                    queued.Dequeue()(null);
            }
        }
    }
}
