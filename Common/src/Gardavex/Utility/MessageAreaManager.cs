/*
 * Provides one process-wide point for sending and clearing text messages keyed by dut_no. The
 * instance is created eagerly and reached through Inst, and SetIMessageArea must be called first,
 * because until a sink is set SendMessage and CleanMessage return without doing anything.
 */
namespace Common.Gardavex.Utility
{
    public class MessageAreaManager
    {
        private static readonly MessageAreaManager _instance = new MessageAreaManager();
        private IMessageArea message_area = null;
        private MessageAreaManager() { }

        public static MessageAreaManager Inst
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Replaces any previous sink; passing null makes later sends silent again.
        /// </summary>
        public void SetIMessageArea(IMessageArea message_area)
        {
            this.message_area = message_area;
        }

        public void SendMessage(int dut_no, string message)
        {
            if (message_area == null) return;
            message_area.SendMessage(dut_no, message);
        }

        public void SendDebugMessage(int dut_no, string message)
        {

        }

        public void CleanMessage(int dut_no)
        {
            if (message_area == null) return;
            message_area.CleanMessage(dut_no);
        }
    }
}
