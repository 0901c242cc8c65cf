/*
 * Sends or clears text per dut_no, with both calls keyed by the same number.
 */
namespace Common.Gardavex.Utility
{
    public interface IMessageArea
    {
        void SendMessage(int dut_no, string message);
        void CleanMessage(int dut_no);
    }
}
