namespace Common.DTO
{
    /// <summary>
    /// One support link; UriKey names it, e.g. "x86" or "x64".
    /// </summary>
    public class DeviceUri
    {
        public string UriKey { get; set; }
        public string Uri { get; set; }
    }
}
