using System;
using System.Collections.Generic;
using System.Threading;

namespace Common.Messaging
{
	/// <summary>
	/// Delivers published messages to the handlers subscribed under the same key. A handler
	/// subscribed on a thread with a SynchronizationContext (the WPF UI thread) is called on that
	/// context; any other handler is called on the publishing thread.
	/// </summary>
	public class Messenger
	{
		private static readonly Messenger oDefaultMessenger = new Messenger();
		public static Messenger DefaultMessenger
		{
			get { return oDefaultMessenger; }
		}

		private class Subscription
		{
			public EventHandler<MessengerEventArgs> Handler;
			public SynchronizationContext Context;
		}

		private readonly Dictionary<string, List<Subscription>> subscriptions = new Dictionary<string, List<Subscription>>();
		private readonly object syncLock = new object();

		/// <summary>
		/// IMessageReceiver.MessageReceived can be passed here directly.
		/// </summary>
		public void Subscribe(string key, EventHandler<MessengerEventArgs> handler)
		{
			lock (syncLock)
			{
				List<Subscription> list;
				if (!subscriptions.TryGetValue(key, out list))
				{
					list = new List<Subscription>();
					subscriptions[key] = list;
				}
				list.Add(new Subscription() { Handler = handler, Context = SynchronizationContext.Current });
			}
		}

		public void Unsubscribe(string key, EventHandler<MessengerEventArgs> handler)
		{
			lock (syncLock)
			{
				List<Subscription> list;
				if (subscriptions.TryGetValue(key, out list))
					list.RemoveAll(s => s.Handler == handler);
			}
		}

		public void Publish(string key, object message)
		{
			Publish(key, message, false);
		}

		/// <summary>
		/// With waitForDelivery, every handler has run when Publish returns; otherwise a handler
		/// bound to a context is queued there in publish order.
		/// </summary>
		public void Publish(string key, object message, bool waitForDelivery)
		{
			Subscription[] targets;
			lock (syncLock)
			{
				List<Subscription> list;
				if (key == null || !subscriptions.TryGetValue(key, out list))
					return;
				targets = list.ToArray();
			}

			var args = new MessengerEventArgs(key, message);
			foreach (var target in targets)
			{
				var handler = target.Handler;
				if (target.Context == null || target.Context == SynchronizationContext.Current)
					handler(this, args);
				else if (waitForDelivery)
					target.Context.Send(state => handler(this, args), null);
				else
					target.Context.Post(state => handler(this, args), null);
			}
		}
	}
}
