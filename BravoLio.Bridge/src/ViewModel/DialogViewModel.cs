/*
 * Base dialog view model that holds the title, subtitle and release note text, plus the
 * DialogMessageInfo that set up the dialog. Update takes that info from a NavigationMessage, and
 * assigning ReturnMessageInfo runs ProcessMessage, which subclasses override.
 * ProcessReturnNavigationInfo publishes the stored return message under its key and then closes
 * the dialog, unless that key already changes the dialog.
 */
namespace BravoLio.Bridge.ViewModel
{
  using Common;
  using Common.Messaging;
  using Common.WPF;
  using Model;

  public class DialogViewModel
    : CommonViewModel
  {
    private string title;
    public string Title
    {
      get
      {
        return title;
      }
      set
      {
        if (title != value)
        {
          title = value;
          OnPropertyChanged("Title");
        }
      }
    }

    private string subTitle;
    public string SubTitle
    {
      get
      {
        return subTitle;
      }
      set
      {
        if (subTitle != value)
        {
          subTitle = value;
          OnPropertyChanged("SubTitle");
        }
      }
    }

    private string releaseNote;
    public string ReleaseNote
    {
      get
      {
        return releaseNote;
      }
      set
      {
        if (releaseNote != value)
        {
          releaseNote = value;
          OnPropertyChanged("ReleaseNote");
        }
      }
    }

    private bool isReleaseNote;
    public bool IsReleaseNote
    {
      get
      {
        return isReleaseNote;
      }
      set
      {
        if (isReleaseNote != value)
        {
          isReleaseNote = value;
          OnPropertyChanged("IsReleaseNote");
        }
      }
    }

    private DialogMessageInfo returnMessageInfo;
    public DialogMessageInfo ReturnMessageInfo
    {
      get
      {
        return returnMessageInfo;
      }
      set
      {
        if (returnMessageInfo != value)
        {
          returnMessageInfo = value;
          OnPropertyChanged("ReturnMessageInfo");
        }

        // Runs on every assignment, including a repeat of the same value, so subclasses reprocess
        // the info each time Update is called. No info (null) is not processed.
        if (returnMessageInfo != null)
        {
          ProcessMessage(returnMessageInfo);
        }
      }
    }
    
    /// <summary>
    /// NavigationData that is not a DialogMessageInfo becomes null through "as", the same as when
    /// there is no data.
    /// </summary>
    public virtual void Update(NavigationMessage message)
    {
      if (message.NavigationData != null)
      {
        ReturnMessageInfo = message.NavigationData as DialogMessageInfo;
      }
      else
      {
        ReturnMessageInfo = null;
      }
    }

    protected virtual void ProcessMessage(DialogMessageInfo messageInfo)
    {
      if (messageInfo == null)
      {
        return;
      }

      // Logs the dialog's text under the runtime type name, so each subclass shows its own name in
      // the log.
      Logger.LogInfo(string.Format("<{0}>\n\tTitle: '{1}'\n\tSubtitle: '{2}'\n\tMessage: '{3}'", GetType().Name, messageInfo.Title, messageInfo.SubTitle, messageInfo.Message));
    }

    /// <summary>
    /// Requires ReturnMessageInfo to be set, because it is read without a null check. The return
    /// message is published before the dialog is closed.
    /// </summary>
    protected virtual void ProcessReturnNavigationInfo()
    {
      if (ReturnMessageInfo.ReturnMessageKey != null)
      {
        Messenger.DefaultMessenger.Publish(ReturnMessageInfo.ReturnMessageKey, ReturnMessageInfo.ReturnMessage);
      }

      // When the return key is "NAV_CHANGE_DIALOG", the published message has already chosen the
      // next dialog. Sending DialogViews.None here would replace that dialog, so it is skipped.
      if (ReturnMessageInfo.ReturnMessageKey != "NAV_CHANGE_DIALOG")
      {
        Messenger.DefaultMessenger.Publish("NAV_CHANGE_DIALOG", new NavigationMessage(DialogViews.None));
      }
    }

    /// <summary>
    /// Empty hook for subclasses that need to release resources.
    /// </summary>
    public virtual void CleanUp()
    {
    }
  }
}
