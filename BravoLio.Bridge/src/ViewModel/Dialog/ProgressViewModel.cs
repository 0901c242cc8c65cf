/*
 * Backs a progress dialog; ProcessMessage copies only the title before passing the message on.
 */
using BravoLio.Bridge.Model;

namespace BravoLio.Bridge.ViewModel.Dialog
{
    public class ProgressViewModel : DialogViewModel
    {
        protected override void ProcessMessage(DialogMessageInfo messageInfo)
        {
            Title = messageInfo.Title;
            base.ProcessMessage(messageInfo);
        }
    }
}
