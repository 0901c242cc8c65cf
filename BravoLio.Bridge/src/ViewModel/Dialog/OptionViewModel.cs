/*
 * Dialog view model that sends a choice back to whoever opened it or closes the dialog. The Xbox
 * command puts a product id on the stored return message and publishes it on the return key. The
 * quit command publishes a navigation message with no view, which closes the window.
 * ProcessMessage copies the incoming title before the base class handles the message.
 */
#region Using Statements

using BravoLio.Bridge.Model;
using Common.Messaging;
using Common.WPF;

#endregion

namespace BravoLio.Bridge.ViewModel.Dialog
{
    public class OptionViewModel : DialogViewModel
    {
        public OptionViewModel() 
        {
            // Commands are built in the constructor so the properties are not null when a view
            // binds to them.
            this.InitCommands();
        }

        #region commands

        public DelegateCommand S700G2XboxCommand { get; set; }
        public DelegateCommand S700G2PlaystationCommand { get; set; }
        public DelegateCommand Quick7MPPRxCommand { get; set; }
        public DelegateCommand QuitCommand { get; set; }

        #endregion

        #region overrides
        /// <summary>
        /// Init the commands.
        /// </summary>
        protected void InitCommands()
        {
            S700G2XboxCommand = new DelegateCommand(() =>
            {
                // The id is written even when no return key exists, in which case nothing is
                // published.
                ReturnMessageInfo.ReturnMessage.ProductId = 8585;
                if (ReturnMessageInfo.ReturnMessageKey != null)
                {
                    Messenger.DefaultMessenger.Publish(ReturnMessageInfo.ReturnMessageKey, ReturnMessageInfo.ReturnMessage, false);
                }
            });

            QuitCommand = new DelegateCommand(() =>
            {
                // No close message is sent when the return key is already the navigation channel.
                if (ReturnMessageInfo.ReturnMessageKey != "NAV_CHANGE_DIALOG")
                {
                    Messenger.DefaultMessenger.Publish("NAV_CHANGE_DIALOG", new NavigationMessage(DialogViews.None, null), false);//close windows
                }
            });
        }

        protected override void ProcessMessage(DialogMessageInfo messageInfo)
        {
            this.Title = messageInfo.Title;
            base.ProcessMessage(messageInfo);
        }
        #endregion overrides
    }

}
