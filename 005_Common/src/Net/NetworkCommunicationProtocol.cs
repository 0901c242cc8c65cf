namespace Common.Net
{
	/// <summary>
	/// Implicit values: HTTP is zero.
	/// </summary>
	public enum NetworkCommunicationProtocol
	{
		HTTP,
		FTP
	}
}
