/*
 * Dialog view model for an unsupported device. Download opens the support website and closes the
 * dialog with a navigation message that has no view. Later either publishes an app-close request,
 * when the return info says to exit on close, or goes back to the stored return navigation.
 * ProcessMessage fills in the title and optional release notes before the base class handles the
 * message.
 */
#region Using Statements
using Common.WPF;

using System.Diagnostics;
using BravoLio.Bridge.Model;
using Common.Messaging;
using System;
#endregion Using Statements

namespace BravoLio.Bridge.ViewModel.Dialog
{
    public class UnsupportDeviceViewModel : DialogViewModel
    {
        public DelegateCommand DownloadCommand { get; set; }
        public DelegateCommand LaterCommand { get; set; }

        public UnsupportDeviceViewModel()
        {
            this.InitCommands();
        }

        protected void InitCommands()
        {
            this.DownloadCommand = new DelegateCommand(() =>
            {
                Process.Start(new ProcessStartInfo(LocalizableStrings.Link.SupportWebsite));
                // The dialog closes only if the start call returns without throwing.
                Messenger.DefaultMessenger.Publish("NAV_CHANGE_DIALOG", new NavigationMessage(DialogViews.None, null), false);
            });

            this.LaterCommand = new DelegateCommand(() =>
            {
                if(ReturnMessageInfo.ExitOnClose)
                {
                    Messenger.DefaultMessenger.Publish("APP_CLOSE", new NavigationMessage(), false);
                }
                else
                {
					this.ProcessReturnNavigationInfo();
                }
            });
        }

        protected override void ProcessMessage( DialogMessageInfo messageInfo)
        {
            this.Title = messageInfo.Title;
            var notes = messageInfo.ReleaseNote;
            // Both fields are reset first so that notes from an earlier message do not remain when
            // this message has none.
            this.ReleaseNote = null;
            this.IsReleaseNote = false;
            if(!string.IsNullOrEmpty(notes))
            {
                // Literal backslash-n pairs become real line breaks, so "Fix A\nFix B" shows as
                // two lines.
                this.ReleaseNote = notes.Replace("\\n", Environment.NewLine);
                this.IsReleaseNote = true;
            }

            base.ProcessMessage(messageInfo);
        }
    }
}
