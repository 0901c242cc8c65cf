/*
 * Shows a titled message in which web addresses become HTML anchors and CRLF line breaks become
 * <br> tags. The Ok command either publishes "APP_CLOSE" or runs the return navigation, depending
 * on ExitOnClose.
 */
using Common.WPF;
using BravoLio.Bridge.Model;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Common.Messaging;

namespace BravoLio.Bridge.ViewModel.Dialog
{
    public class OkWithLinkViewModel : DialogViewModel
    {
        public DelegateCommand OkCommand { get; set; }

        public OkWithLinkViewModel()
        {
            InitCommands();
        }

        protected void InitCommands()
        {
            this.OkCommand = new DelegateCommand(() =>
            {
                // ReturnMessageInfo is read when the command runs, not when the command is built.
                if (this.ReturnMessageInfo.ExitOnClose)
                {
                    Messenger.DefaultMessenger.Publish("APP_CLOSE", new NavigationMessage(), false);
                }
                else
                {
                    this.ProcessReturnNavigationInfo();
                }
            }
            );
        }

        private bool isErrorConfirmDialog;
        public bool IsErrorConfirmDialog
        {
            get { return isErrorConfirmDialog; }
            set
            {
                if (isErrorConfirmDialog != value)
                {
                    isErrorConfirmDialog = value;
                    OnPropertyChanged("IsErrorConfirmDialog");
                }
            }
        }

        protected override void ProcessMessage(DialogMessageInfo messageInfo)
        {
            this.Title = messageInfo.Title;
            // Resetting the text raises a change notification whenever the old text was not empty.
            // A bound view then re-reads the getter, which rebuilds the text from
            // ReturnMessageInfo.Message.
            this.MessageWithLink = String.Empty;
            if (messageInfo.ReturnMessage != null)
            {
                // A message without a ReturnMessage is treated as not being an error confirmation.
                this.IsErrorConfirmDialog = messageInfo.ReturnMessage.UserConfirmedErrorMessage;
            }
            else
            {
                this.IsErrorConfirmDialog = false;
            }
            
            base.ProcessMessage(messageInfo);
        }

        private string Linkify(string SearchText)
        {
            // Matches runs of text that contain "@", "mailto:", "www", or news/http/https/ftp/ftps
            // followed by "://". The loop below links only the matches that start with "http" or
            // "www".
            Regex regx = new Regex(@"\b(((\S+)?)(@|mailto\:|www|(news|(ht|f)tp(s?))\://)\S+)\b", RegexOptions.IgnoreCase);
            // An "&nbsp;" that is not turned into a space would be swallowed by \S+ into the end
            // of an address.
            SearchText = SearchText.Replace("&nbsp;", " ");
            MatchCollection matches = regx.Matches(SearchText);
            string http;
            HashSet<string> linked = new HashSet<string>();
            foreach ( Match match in matches ){
                if ( ( match.Value.StartsWith("http") || match.Value.StartsWith("www") ) && linked.Add(match.Value) ){
                    http = "";
                    if ( match.Value.StartsWith("www") ){
                        http = @"http://";
                    }
                    // Replace swaps every occurrence of the matched text, not only this match, so
                    // each distinct address is wrapped only the first time it is found.
                    SearchText = SearchText.Replace(match.Value, @"<a href='" + http + match.Value + "'>" + match.Value + "</a>");
                }
            }
            return SearchText;
        }

        private string ReplaceNewLine(string SearchText)
        {
            // Only CRLF pairs are replaced, so a lone "\n" stays as it is.
            return SearchText.Replace("\r\n", "<br>");
        }

        private string messagewithlink;
        public string MessageWithLink
        {
            get
            {
                // The text is rebuilt on every read. When the message is null or empty, the last
                // stored value is returned.
                string message = ReturnMessageInfo.Message;
                if (!String.IsNullOrEmpty(message))
                {
                    string linkedText = Linkify(message);
                    messagewithlink = ReplaceNewLine(linkedText);
                }
                return messagewithlink;
            }
            set
            {
                if (messagewithlink != value)
                {
                    messagewithlink = value;
                    OnPropertyChanged("MessageWithLink");
                }
            }
        }
    }
}
