using System;
using Common.Workflow;

namespace BravoLio.Bridge.Model
{
    /**
	 *  This class encapsulates all of the data and signal that will be passed
	 *  between the Service Layer and the View-Model Layer in order to facilitate
	 *  navigation control.  Various exchanges between the ViewModel and Service
	 *  will use this object.
	 * 
	 **/
    public class NavigationMessage
    {
        public const string KEY_NAV_CONTENT = "NAV_CHANGE_CONTENT";
        public const string KEY_NAV_DIALOG = "NAV_CHANGE_DIALOG";

        #region Constructor(s)
        /// <summary>
        /// Content messages reuse the data constructor, which sets Dialog to None and
        /// IsDialogMessage to false.
        /// </summary>
        public NavigationMessage(ContentViews contentView, Exception error = null) : this(null, error)
        {
            Content = contentView;
        }

        /// <summary>
        /// Dialog messages set IsDialogMessage to true, and Content keeps its default of Splash.
        /// </summary>
        public NavigationMessage(DialogViews dialogView, Exception error = null) : this(null, error)
        {
            Dialog = dialogView;
            IsDialogMessage = true;
        }

        public NavigationMessage(ContentViews contentView, object messageData, Exception error = null) : this(messageData, error)
        {
            Content = contentView;
        }

        public NavigationMessage(DialogViews dialogView, object messageData, Exception error = null) : this(messageData, error)
        {
            Dialog = dialogView;
            IsDialogMessage = true;
        }

        /// <summary>
        /// Every other constructor chains here, so Splash content, no dialog and an unconfirmed
        /// error are the defaults.
        /// </summary>
        public NavigationMessage(object navigationData, Exception error = null)
        {
            Error = error;
            NavigationData = navigationData;
            Dialog = DialogViews.None;
            Content = ContentViews.Splash;
            IsDialogMessage = false;
            UserConfirmedErrorMessage = false;
        }

        /// <summary>
        /// Only this parameterless form sets UserConfirmedErrorMessage to true, which marks the
        /// session as closing.
        /// </summary>
        public NavigationMessage() : this(null, null)
        {
            /**
             *  Indicates that the session is closing down
             **/
            UserConfirmedErrorMessage = true;
        }
        #endregion

        #region Properties
        public bool IsDialogMessage { get; set; }
        public ContentViews Content { get; set; }
        public DialogViews Dialog { get; set; }
        public WorkflowTypes Workflow { get; set; }
        public int ProductId { get; set; }
        public object NavigationData { get; set; }
        /// <summary>
        /// Error can only be set through a constructor and stays fixed after that.
        /// </summary>
        public Exception Error { get; private set; }
        public bool UserConfirmedErrorMessage { get; set; }
        #endregion
    }
}
