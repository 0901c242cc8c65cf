namespace Common.Gardavex
{
    /// <summary>
    /// Each transport occupies its own bit, four bits apart: BLE 1, SPP 16, WiFi 256, cable 4096,
    /// USB 65536. Combined values can be tested bitwise.
    /// </summary>
    public enum ConnectionProtocol
    {
        PROTOCOL_UNKNOWN = 0,
        PROTOCOL_BLE = (1 << 0),        // transport = BLE
        PROTOCOL_SPP = (1 << 4),        // transport = SPP
        PROTOCOL_WIFI = (1 << 8),       //transport = WiFi
        PROTOCOL_CABLE = (1 << 12),     //transport = UART
        PROTOCOL_USB = (1 << 16),       //transport = USB
    }
}
