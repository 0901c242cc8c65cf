/*
 * A single callback taking a sender and its MessengerEventArgs, in event-handler shape.
 */
namespace Common.Messaging
{
	public interface IMessageReceiver
	{
		void MessageReceived(object sender, MessengerEventArgs eventArgs);
	}
}
