namespace Common.Messaging
{
	/// <summary>
	/// The keys messages are published under; each equals the literal its publishers use.
	/// </summary>
	public static class MessageKeys
	{
		public const string NAV_CHANGE_CONTENT = "NAV_CHANGE_CONTENT";
		public const string NAV_CHANGE_DIALOG = "NAV_CHANGE_DIALOG";
		public const string APP_USER_CONFIRMED = "APP_USER_CONFIRMED";
		public const string APP_CLOSE = "APP_CLOSE";
		public const string APP_CLOSING = "APP_CLOSING";
	}
}
