/*
 * Device view model that builds asset-group view models from the device's public assets and
 * refreshes its status pairs and version text from device info messages. The constructor sorts the
 * assets into two dictionaries. CurrentAssetGroups is keyed by PresetAssetType, does not
 * broadcast, and mirrors what is on the device. AvailableAssetGroups is keyed by DTO PresetType,
 * broadcasts, and lists items that can be flashed. UpdateAvailableAssetInfo fills the available
 * groups. UpdateInfo swaps in the new device, rebuilds the status pairs, fills the current groups
 * from the message, and may upload a tracking record through NetworkCommunicator. IsLoaded records
 * that a device info message has arrived, and that decides when tracking is sent.
 */
namespace BravoLio.Bridge.ViewModel
{
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Windows.Media.Imaging;

  using Common;
  using Common.DTO;
  using Common.Net;
  using Common.Workflow;
  using Common.Workflow.Messages;
  using Common.WPF;
  using Model;

  public class DeviceViewModel
    : CommonViewModel
  {
    private ObservableCollection<Pair<string, string>> displayPairs;
    public CommonDevice Device { get; private set; }
    public ObservableCollection<Pair<string, string>> DisplayPairs
    {
      get
      {
        return displayPairs;
      }
      set
      {
        if (displayPairs != value)
        {
          displayPairs = value;
          OnPropertyChanged("DisplayPairs");
        }
      }
    }

    private BitmapImage image = null;
    public BitmapImage Image
    {
      get
      {
        return image;
      }
      set
      {
        if (image != value)
        {
          image = value;
          OnPropertyChanged("Image");
        }
      }
    }

    private string firmwareVersion;

    private string part;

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

    private bool isWorkflowActive;
    public bool IsWorkflowActive
    {
      get
      {
        return isWorkflowActive;
      }
      set
      {
        if (isWorkflowActive != value)
        {
          isWorkflowActive = value;
          OnPropertyChanged("IsWorkflowActive");
        }
      }
    }

    private string bluetoothVersion;
    public string BluetoothVersion
    {
      get
      {
        return bluetoothVersion;
      }
      set
      {
        if (bluetoothVersion != value)
        {
          bluetoothVersion = value;
          OnPropertyChanged("BluetoothVersion");
        }
      }
    }

    public Dictionary<PresetType, AssetGroupViewModel> AvailableAssetGroups { get; protected set; }
    public Dictionary<PresetAssetType, AssetGroupViewModel> CurrentAssetGroups { get; protected set; }
    public VersionInfo CurrentVersionInfo { get; set; }
    public VersionInfo MaxVersionInfo { get; set; }
    public bool IsLoaded { get; set; }
    public bool IsProcessing { get; set; }

    public DeviceViewModel(CommonDevice device)
    {
      IsProcessing = false;
      IsLoaded = false;
      Device = device;
      displayPairs = new ObservableCollection<Pair<string, string>>();
      // The status pair is always the first entry. UpdateInfo rebuilds the list with this same
      // first entry.
      displayPairs.Add(new Pair<string,string>(LocalizableStrings.Labels.AppStatus, device.PropertyContainer.IsBootloader ? LocalizableStrings.Labels.AppBootloader : LocalizableStrings.Labels.AppNormal));

      part = LocalizableStrings.Devices.GetDevicePart(device.PropertyContainer);
      CurrentAssetGroups = new Dictionary<PresetAssetType, AssetGroupViewModel>();
      AvailableAssetGroups = new Dictionary<PresetType, AssetGroupViewModel>();

      if (Device.PropertyContainer.IsBootloader)
      {
        firmwareVersion = LocalizableStrings.Labels.AppBootloader;
      }
      else
      {
        // The version shows as 0.0.0 until UpdateInfo supplies a real version during a
        // LoadWithAssets or Flash workflow.
        firmwareVersion = string.Format(LocalizableStrings.Formats.AppVersion, 0, 0, 0);
      }
      Display = string.Format(LocalizableStrings.Formats.AppDeviceNamePlusPart, firmwareVersion, "");
      IsWorkflowActive = false;

      // All four audio slots share one AUDIO available group, and this flag lets only the first
      // audio slot create it. For example, with assets Audio0 and Audio1 there is one AUDIO group,
      // built from the Audio0 asset.
      var hasPresets = false;

      foreach (var asset in device.PropertyContainer.PublicAssets)
      {
        if (asset.AssetType == DeviceAssetType.Voices)
        {
          // Dictionary.Add throws ArgumentException if the device lists a second voice asset.
          AvailableAssetGroups.Add(Common.DTO.PresetType.VOICES, new AssetGroupViewModel(asset, this, LocalizableStrings.Buttons.VoicePrompts, true));
        }
        else
        {
          // Both branches add the same current group. Last is kept apart so that it never creates
          // an available group.
          if (asset.PresetType == PresetAssetType.Last)
          {
            CurrentAssetGroups.Add(asset.PresetType, new AssetGroupViewModel(asset, this, LocalizableStrings.Labels.GetCurrentPresetDisplay(asset.PresetType), false));
          }
          else
          {
            CurrentAssetGroups.Add(asset.PresetType, new AssetGroupViewModel(asset, this, LocalizableStrings.Labels.GetCurrentPresetDisplay(asset.PresetType), false));
            // Every preset kind that is not Last, Game or an audio slot reaches the final branch.
            // There, ContainsKey keeps the dictionary to at most one CHAT group.
            if (asset.PresetType == PresetAssetType.Audio0 || asset.PresetType == PresetAssetType.Audio1 || asset.PresetType == PresetAssetType.Audio2 || asset.PresetType == PresetAssetType.Audio3)
            {
              if (!hasPresets)
              {
                hasPresets = true;

                AvailableAssetGroups.Add(Common.DTO.PresetType.AUDIO, new AssetGroupViewModel(asset, this, LocalizableStrings.Buttons.AudioPresets, true));
              }
            }
            else if (asset.PresetType == PresetAssetType.Game)
            {
              // Add throws if the device lists two Game assets.
              AvailableAssetGroups.Add(Common.DTO.PresetType.GAME, new AssetGroupViewModel(asset, this, LocalizableStrings.Buttons.GamePresets, true));
            }
            else
            {
              if (!AvailableAssetGroups.ContainsKey(Common.DTO.PresetType.CHAT))
              {
                AvailableAssetGroups.Add(Common.DTO.PresetType.CHAT, new AssetGroupViewModel(asset, this, LocalizableStrings.Buttons.ChatPresets, true));
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// For voice prompts, and for each preset type key that also has an available group, builds a
    /// new linked list of items that point at that group. It clears the selection, then assigns the
    /// list. Keys with no group are skipped, and a null argument skips its whole part.
    /// </summary>
    public void UpdateAvailableAssetInfo(Dictionary<PresetType, IEnumerable<PresetInfo>> availablePresets, IEnumerable<VoicePromptInfo> availableVoicePrompts)
    {
      if (availableVoicePrompts != null)
      {
        var assetGroup = (AssetGroupViewModel)null;
        if (AvailableAssetGroups.TryGetValue(Common.DTO.PresetType.VOICES, out assetGroup))
        {
          var assets = new LinkedList<AssetGroupViewModel.AssetItemViewModel>();
          foreach (var voicePrompt in availableVoicePrompts)
          {
            var assetItem = new AssetGroupViewModel.AssetItemViewModel(voicePrompt, assetGroup);
            assets.AddLast(assetItem);
          }
          // Clearing the selection first stops it from pointing at an item outside the new list.
          // Setting it to null publishes no dialog.
          assetGroup.SelectedAsset = null;
          assetGroup.Assets = assets;
        }
      }

      if (availablePresets != null)
      {
        foreach (var group in availablePresets)
        {
          var assetGroup = (AssetGroupViewModel)null;
          if (AvailableAssetGroups.TryGetValue(group.Key, out assetGroup))
          {
            var assets = new LinkedList<AssetGroupViewModel.AssetItemViewModel>();
            foreach (var info in group.Value)
            {
              var assetItem = new AssetGroupViewModel.AssetItemViewModel(info, assetGroup);
              assets.AddLast(assetItem);
            }
            assetGroup.SelectedAsset = null;
            assetGroup.Assets = assets;
          }
        }
      }
    }

    /// <summary>
    /// Refreshes the view model from a new device snapshot. When info is given, it also sets
    /// versions, fills the current preset groups and may send tracking. Without info, only the
    /// status pair is rebuilt.
    /// </summary>
    public void UpdateInfo(CommonDevice device, bool sendTracking, DeviceInfoMessage info = null, WorkflowTypes wfType = WorkflowTypes.AppVersion)
    {
      // These values are read before Device is replaced, so they describe the previous state. The
      // tracking decisions below depend on them.
      var wasBootloader = Device.PropertyContainer.IsBootloader;
      var wasLoaded = IsLoaded;

      Device = device;

      var pairs = new ObservableCollection<Pair<string, string>>();
      pairs.Add(new Pair<string,string>(LocalizableStrings.Labels.AppStatus, device.PropertyContainer.IsBootloader ? LocalizableStrings.Labels.AppBootloader : LocalizableStrings.Labels.AppNormal));
      // Without info, IsLoaded, firmwareVersion and Display stay as they were.
      if (info != null)
      {
        IsLoaded = true;

        if (device.PropertyContainer.IsBootloader)
        {
          firmwareVersion = LocalizableStrings.Labels.AppBootloader;
          pairs.Add(new Pair<string,string>(LocalizableStrings.Labels.AppApplicationFirmware, LocalizableStrings.Labels.AppNotAvailable));
          if (device.PropertyContainer.HasCNX)
          {
            pairs.Add(new Pair<string,string>(LocalizableStrings.Labels.AppCNXFirmware, LocalizableStrings.Labels.AppNotAvailable));
          }
          else if (device.PropertyContainer.HasBluetooth)
          {
            pairs.Add(new Pair<string,string>(LocalizableStrings.Labels.AppBluetoothFirmware, LocalizableStrings.Labels.AppNotAvailable));
          }

          // In bootloader mode, a tracking record with version 0.0.0 is sent only on the first
          // load.
          if (sendTracking && !wasLoaded)
          {
            NetworkCommunicator.DefaultCommunicator.UploadObjectAsync(
              new TrackingInfo(Device.PropertyContainer.ApplicationId, new VersionInfo {MajorVersion = 0, MinorVersion = 0, ReleaseVersion = 0}, true)                                                              );
          }
        }
        else
        {
          CurrentVersionInfo = info.FirmwareVersion;
          // Only these two workflows update the version text. Other workflows, including the
          // default AppVersion, keep the text held before, which may still be 0.0.0 or the
          // bootloader label.
          if (wfType == WorkflowTypes.LoadWithAssets || wfType == WorkflowTypes.Flash)
          {
            firmwareVersion = string.Format(
              LocalizableStrings.Formats.AppVersion,
              info.FirmwareVersion.MajorVersion,
              info.FirmwareVersion.MinorVersion,
              info.FirmwareVersion.ReleaseVersion);
          }

          // A device whose MCU type is BTLDR shows the application firmware as not available, even
          // outside bootloader mode.
          if (device.PropertyContainer.McuType == McuType.BTLDR)
          {
            pairs.Add(new Pair<string,string>(LocalizableStrings.Labels.AppApplicationFirmware, LocalizableStrings.Labels.AppNotAvailable));
          }
          else
          {
            pairs.Add(new Pair<string,string>(LocalizableStrings.Labels.AppApplicationFirmware, firmwareVersion));
          }

          if (device.PropertyContainer.HasCNX)
          {
            var cnxVersion = string.Format(LocalizableStrings.Formats.AppVersionFourSegments, info.CNXVersion.MajorVersion,
              info.CNXVersion.MinorVersion, info.CNXVersion.ReleaseVersion, info.CNXVersion.OptionalVersion);
            
            pairs.Add(new Pair<string, string>(LocalizableStrings.Labels.AppCNXFirmware, cnxVersion));
          }
          else if (device.PropertyContainer.HasBluetooth)
          {
            // Api is compared as a number. For example, Api 1.4 shows "not available" and leaves
            // BluetoothVersion unchanged, while Api 1.5 shows and stores info.BluetoothVersion.
            if (device.PropertyContainer.Api >= 1.5)
            {
              pairs.Add(new Pair<string,string>(LocalizableStrings.Labels.AppBluetoothFirmware, info.BluetoothVersion));
              BluetoothVersion = info.BluetoothVersion;
            }
            else
            {
              pairs.Add(new Pair<string,string>(LocalizableStrings.Labels.AppBluetoothFirmware, LocalizableStrings.Labels.AppNotAvailable));
            }
          }

          if (info.Presets != null)
          {
            foreach (var group in info.Presets)
            {
              var assetGroup = (AssetGroupViewModel)null;
              // Only groups created in the constructor are filled, and keys without a group are
              // ignored. The selection is not cleared here.
              if (CurrentAssetGroups.TryGetValue(group.Key, out assetGroup))
              {
                var assets = new LinkedList<AssetGroupViewModel.AssetItemViewModel>();
                foreach (var presetInfo in group.Value)
                {
                  assets.AddLast(new AssetGroupViewModel.AssetItemViewModel(presetInfo, assetGroup));
                }
                assetGroup.Assets = assets;
              }
            }
          }

          if (sendTracking)
          {
            // Tracking is sent on the first load, or when the previous snapshot was in bootloader
            // mode, for example when a flash brings the device back to normal mode.
            if (!wasLoaded || wasBootloader)
            {
              NetworkCommunicator.DefaultCommunicator.UploadObjectAsync(
                                          new TrackingInfo(Device.PropertyContainer.ApplicationId, CurrentVersionInfo, true));
            }
          }
        }
        Display = string.Format(LocalizableStrings.Formats.AppDeviceNamePlusPart, firmwareVersion, "");
      }
      // The collection is replaced as a whole, which raises one change notification for the whole
      // list.
      DisplayPairs = pairs;
    }
  }
}
