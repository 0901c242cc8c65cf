/*
 * Backs a dialog with one Retry button. ProcessMessage sets the title and the error-confirmation
 * flag from each incoming message before the base handling runs. RetryCommand always goes back
 * through ProcessReturnNavigationInfo and has no app-close path.
 */
using Common.WPF;
using BravoLio.Bridge.Model;

namespace BravoLio.Bridge.ViewModel.Dialog
{
    public class RetryViewModel : DialogViewModel
    {
        public DelegateCommand RetryCommand { get; set; }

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

        public RetryViewModel()
        {
            InitCommands();
        }

        protected void InitCommands()
        {
            RetryCommand = new DelegateCommand(delegate ()
            {
                ProcessReturnNavigationInfo();
            });  
        }

        protected override void ProcessMessage(DialogMessageInfo messageInfo)
        {
            Title = messageInfo.Title;
            // With no ReturnMessage the flag is reset to false, so an earlier value does not
            // persist.
            if (messageInfo.ReturnMessage != null)
            {
                IsErrorConfirmDialog = messageInfo.ReturnMessage.UserConfirmedErrorMessage;
            }
            else
            {
                IsErrorConfirmDialog = false;
            }
            // Runs last, after Title and the flag are set.
            base.ProcessMessage(messageInfo);
        }
    }
}
