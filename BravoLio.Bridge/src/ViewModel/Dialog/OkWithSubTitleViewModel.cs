/*
 * Backs a dialog with a title, a subtitle and one OK button. ProcessMessage copies the title,
 * subtitle and error-confirmation flag from each incoming DialogMessageInfo, then hands the
 * message to the base handling. OkCommand either publishes APP_CLOSE or runs
 * ProcessReturnNavigationInfo, depending on ReturnMessageInfo.ExitOnClose.
 */
using Common.Messaging;
using Common.WPF;
using BravoLio.Bridge.Model;

namespace BravoLio.Bridge.ViewModel.Dialog
{
    public class OkWithSubTitleViewModel : DialogViewModel
    {
        public DelegateCommand OkCommand { get; set; }

        //If the return message is an error, then use this to determine if the user
        //confirms the error.  This will set the validation
        private bool isErrorConfirmDialog = false;
        public bool IsErrorConfirmDialog
        {
            get { return isErrorConfirmDialog; }
            set
            {
                // Notifies only on a real change, so repeated messages with the same flag raise no
                // event.
                if (isErrorConfirmDialog != value)
                {
                    isErrorConfirmDialog = value;
                    OnPropertyChanged("IsErrorConfirmDialog");
                }
            }
        }

        public OkWithSubTitleViewModel()
        {
            InitCommands();
        }

        protected void InitCommands()
        {
            OkCommand = new DelegateCommand(delegate ()
            {
                // Only an ExitOnClose of exactly true takes the close path; any other value falls
                // through to return navigation.
                if (ReturnMessageInfo.ExitOnClose == true)
                {
                    Messenger.DefaultMessenger.Publish("APP_CLOSE", new NavigationMessage(), false);
                }
                else
                {
                    ProcessReturnNavigationInfo();
                }
            });
        }

        protected override void ProcessMessage(DialogMessageInfo messageInfo)
        {
            Title = messageInfo.Title;
            SubTitle = messageInfo.SubTitle;
            // A message without a ReturnMessage resets the flag, so a value from an earlier
            // message does not carry over.
            if (messageInfo.ReturnMessage != null)
            {
                IsErrorConfirmDialog = messageInfo.ReturnMessage.UserConfirmedErrorMessage;
            }
            else
            {
                IsErrorConfirmDialog = false;
            }
            // Runs after the fields above are set.
            base.ProcessMessage(messageInfo);
        }
    }
}
