namespace Common.Net
{
	/// <summary>
	/// Implicit values: HTTP is zero.
	/// </summary>
	public enum NetworkCommunicationProtocol
	{
		HTTP,
		FTP,
		// ftp:// entries, sent the FTP way.
		SFTP = FTP,
		SharePoint
	}
}
