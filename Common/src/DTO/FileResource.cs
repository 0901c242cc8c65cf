namespace Common.DTO
{
    /// <summary>
    /// A file fetched from the server, with the kind of storage it came from.
    /// </summary>
    public class FileResource
    {
        public StorageType FileType { get; set; }
        public byte[] FileBytes { get; set; }
    }
}
