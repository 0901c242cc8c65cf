namespace Common.DTO
{
    /// <summary>
    /// A notice from the server. Id is the key the server stores it under; it is 0 until stored.
    /// </summary>
    public class Notification
    {
        public int Id { get; set; }
        public string Message { get; set; }
    }
}
