// Stand-in for the firmware of the simulated devices: how a device answers a diag/diagex packet.
namespace EliteUSB
{
    public partial class SimulatedDevice
    {
        /// <summary>
        /// Returns the reply to a packet written to the device, or null when it sends none. For now the
        /// device echoes the packet; the diag/diagex answers replace this.
        /// </summary>
        public byte[] Answer(byte[] packet)
        {
            return (byte[])packet.Clone();
        }
    }
}
