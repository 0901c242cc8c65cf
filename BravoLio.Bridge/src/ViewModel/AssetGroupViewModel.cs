/*
 * View models for one group of device assets and the items inside it. AssetGroupViewModel holds a
 * linked list of AssetItemViewModel entries, and each entry wraps either a preset or a voice
 * prompt and keeps a reference back to its group. The constructor turns the device group's preset
 * kind into a DTO preset type. When a broadcasting group gets a new non-null SelectedAsset, it
 * publishes "NAV_CHANGE_DIALOG" asking the user to confirm flashing that item, and the
 * confirmation's return message names the workflow to run. The group reads
 * DeviceVM.CurrentAssetGroups, so the device view model must fill that dictionary before any
 * selection is made.
 */
namespace BravoLio.Bridge.ViewModel
{
  using System.Collections.Generic;

  using Common;
  using Common.DTO;
  using Common.Messaging;
  using Common.Workflow;
  using Common.WPF;
  using Model;

  public class AssetGroupViewModel
    : CommonViewModel
  {
    /// <summary>
    /// An item wraps exactly one asset, chosen by the constructor used: either Preset or
    /// VoicePrompt is set and the other stays null. SelectedAsset checks VoicePrompt != null to
    /// decide which dialog to raise.
    /// </summary>
    public class AssetItemViewModel
      : CommonViewModel
    {
      private string display;

      public string Display
      {
        get
        {
          return display; 
        }
        set 
        {
          if (display != value)
          {
            display = value;
            OnPropertyChanged("Display");
          }
        }
      }

      public PresetInfo Preset { get; protected set; }

      public VoicePromptInfo VoicePrompt { get; protected set; }

      public AssetGroupViewModel Group { get; protected set; }

      public AssetItemViewModel(PresetInfo info, AssetGroupViewModel group)
      {
        Preset = info;
        // Display is copied once, when the item is built, so later changes to the info's
        // DisplayName are not shown.
        Display = Preset.DisplayName;
        Group = group;
      }

      public AssetItemViewModel(VoicePromptInfo info, AssetGroupViewModel group) 
      {
        VoicePrompt = info;
        Display = VoicePrompt.DisplayName;
        Group = group;
      }
    } 

    protected LinkedList<AssetItemViewModel> assets;
    public LinkedList<AssetItemViewModel> Assets
    {
      get
      {
        return assets;
      }
      set
      {
        if (assets != value)
        {
          assets = value;
          OnPropertyChanged("Assets");
        }
      }
    }

    protected AssetItemViewModel selectedAsset;
    public AssetItemViewModel SelectedAsset
    {
      get
      {
        return selectedAsset;
      }
      set
      {
        if (selectedAsset != value)
        {
          selectedAsset = value;
          OnPropertyChanged("SelectedAsset");

          // Only groups built with broadcast true raise a dialog. Setting the selection to null
          // never raises one. Because the setter checks for inequality, picking the already
          // selected item again does nothing.
          if (Broadcasts && selectedAsset != null)
          {
            DialogMessageInfo dialogInfo = null;
            DialogViews dialogView = DialogViews.YesNo;

            if (selectedAsset.VoicePrompt != null)
            {
              dialogInfo = new DialogMessageInfo()
              {
                Title = string.Format(LocalizableStrings.Formats.DialogReplaceVoicePrompts, selectedAsset.Display),
                ReturnMessage = new NavigationMessage(CurrentParent)
                {
                  Workflow = WorkflowTypes.FlashVoicePrompt
                },
                ReturnMessageKey = "APP_USER_CONFIRMED"
              };
            }
            else
            {
              // These are the groups of presets currently on the device that the dialog shows as
              // replaceable. AUDIO lists all four audio slots. Any other type lists the current
              // group with the same PresetAssetType as this group. The dictionary indexer throws
              // if the device has no current group for a key. When DTOPresetType is null the list
              // stays empty.
              var dtoPresets = new LinkedList<AssetGroupViewModel>();
              if (DTOPresetType != null)
              {
                if (DTOPresetType.Value == Common.DTO.PresetType.AUDIO)
                {
                  dtoPresets.AddLast(DeviceVM.CurrentAssetGroups[PresetAssetType.Audio0]);
                  dtoPresets.AddLast(DeviceVM.CurrentAssetGroups[PresetAssetType.Audio1]);
                  dtoPresets.AddLast(DeviceVM.CurrentAssetGroups[PresetAssetType.Audio2]);
                  dtoPresets.AddLast(DeviceVM.CurrentAssetGroups[PresetAssetType.Audio3]);
                }
                else
                {
                  dtoPresets.AddLast(DeviceVM.CurrentAssetGroups[DeviceAsset.PresetType]);
                }
              }
                  
              dialogInfo = new DialogMessageInfo<IEnumerable<AssetGroupViewModel>>()
              {
                Title = string.Format(LocalizableStrings.Formats.DialogReplaceCurrentPreset, selectedAsset.Display),
                ReturnMessage = new NavigationMessage(CurrentParent)
                {
                  Workflow = WorkflowTypes.FlashPreset
                },
                ReturnMessageKey = "APP_USER_CONFIRMED",
                SpecificDialogData = dtoPresets,
                ConfirmNegativeAction = true
              };

              // A preset uses the TransferContent dialog. A voice prompt keeps the plain YesNo
              // dialog.
              dialogView = DialogViews.TransferContent;
            }
            Messenger.DefaultMessenger.Publish("NAV_CHANGE_DIALOG", new NavigationMessage(dialogView, dialogInfo));
          }
        }
      }
    }

    public CommonDeviceAssetGroup DeviceAsset { get; protected set; }
    public DeviceViewModel DeviceVM { get; protected set; }
    protected bool Broadcasts { get; set; }
    public PresetType? DTOPresetType { get; protected set; }

    public string Display { get; protected set; }
    
    public ContentViews CurrentParent { get; set; }

    public AssetGroupViewModel(CommonDeviceAssetGroup _deviceAsset, DeviceViewModel device, string display, bool broadcast)
    {
      DeviceAsset = _deviceAsset;
      DeviceVM = device;
      assets = new LinkedList<AssetItemViewModel>();
      Display = display;
      // selectedAsset is already null and Broadcasts is still false here, so this assignment
      // publishes nothing.
      SelectedAsset = null;
      Broadcasts = broadcast;

      // Chat maps to CHAT and Game maps to GAME. Active and Last leave DTOPresetType null. Any
      // other preset kind, such as Audio0 to Audio3, maps to AUDIO. Groups that are not presets,
      // such as voices, also keep null.
      if (DeviceAsset.AssetType == DeviceAssetType.Presets)
      {
        switch (DeviceAsset.PresetType)
        {
          case PresetAssetType.Active:
          {
            break;
          }
          case PresetAssetType.Last:
          {
            break;
          }
          case PresetAssetType.Chat:
          {
            DTOPresetType = Common.DTO.PresetType.CHAT;
            break;
          }
          case PresetAssetType.Game:
          {
            DTOPresetType = Common.DTO.PresetType.GAME;
            break;
          }
          default:
          {
            DTOPresetType = Common.DTO.PresetType.AUDIO;
            break;
          }
        }
      }
    }
  }
}
