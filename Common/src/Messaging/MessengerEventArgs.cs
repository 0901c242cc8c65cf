using System;

namespace Common.Messaging
{
	/// <summary>
	/// One published message: the key it was published under and its payload.
	/// </summary>
	public class MessengerEventArgs : EventArgs
	{
		public string Key { get; private set; }
		public object Message { get; private set; }

		public MessengerEventArgs(string key, object message)
		{
			Key = key;
			Message = message;
		}
	}
}
