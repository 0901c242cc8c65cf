/*
 * Static helpers with no state of their own: they read the app version from the running assembly
 * or a dotted string, and wrap AudioManager's master-volume calls so that failures become fallback
 * values. They also convert units, compare objects through their JSON text, and inspect the
 * connected device or the active audio render endpoints. Error and success dialogs are requested
 * by publishing navigation messages rather than by opening windows here.
 */
using Common;
using Common.ApiDevices.Cnx;
using Common.ApiDevices.TwoPointFive;
using Common.DTO;
using EliteUSB;
using Newtonsoft.Json;
using NAudio.CoreAudioApi;
using BravoLio.Bridge.Model;
using BravoLio.Bridge.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using BravoLio.Bridge;

namespace BravoLio.Helper
{
    public class Utilities
    {
        /// <summary>
        /// An active render endpoint counts as a match in HasSelriMexDevice when its friendly name
        /// contains any of these three strings, compared as case-sensitive substrings.
        /// </summary>
        private const string LONGBOW_NAME = "Elite Atlas Aero";
        private const string DAGGER_NAME = "SelriMex Atlas Edge";

        // For when Dagger gets named to SelriMex on Windows 8
        private const string DEVICE_NAME_ON_WIN8 = "SelriMex";

        public static VersionInfo GetCurrentAppVersion()
        {
            // Build maps to ReleaseVersion; Revision is not copied, so OptionalVersion keeps its
            // default.
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            return new VersionInfo
            {
                MajorVersion = version.Major,
                MinorVersion = version.Minor,
                ReleaseVersion = version.Build
            };
        }

        public static VersionInfo GetAppVersionFromString(string appVersion)
        {
            var separated = appVersion.Split('.');
            if (separated.Length == 4)
            {
                return new VersionInfo {
                    MajorVersion = int.Parse(separated[0]),
                    MinorVersion = int.Parse(separated[1]),
                    ReleaseVersion = int.Parse(separated[2]),
                    OptionalVersion = int.Parse(separated[3])};
            }
            else
            {
                return new VersionInfo();
            }
        }

        public static float GetMasterVolume()
        {
            try
            {
                return AudioManager.GetMasterVolume();
            }
            catch
            {
                // A failed read reports 0 here, and the mute getter below reports muted, so
                // callers see silence rather than an exception.
                return 0.0f;
            }
        }

        public static bool GetMasterVolumeMute()
        {
            try
            {
                return AudioManager.GetMasterVolumeMute();
            }
            catch
            {
                return true;
            }
        }

        public static void SetMasterVolume(float volumeLevel)
        {
            try
            {
                // Failures are swallowed here and in SetMasterVolumeMute, so callers get no signal
                // that the change did not apply.
                AudioManager.SetMasterVolume(volumeLevel);
            }
            catch { }
        }

        public static void SetMasterVolumeMute(bool masterMute)
        {
            try
            {
                AudioManager.SetMasterVolumeMute(masterMute);
            }
            catch { }
        }


        public static double ConvertCmToIn(double value)
        {
            // Rounded to two decimals, e.g. 10 cm / 2.54 = 3.937 gives 3.94.
            return Math.Round(value / 2.54, 2);
        }

        public static double ConvertInToCM(double value)
        {
            // Rounded to a whole number, e.g. 10 in * 2.54 = 25.4 gives 25, so a round trip
            // through both conversions can lose precision.
            return Math.Round(value * 2.54);
        }

        public static bool CompareObjectUsingJSON(object obj1, object obj2)
        {
            // Two nulls also compare unequal.
            if (obj1 == null || obj2 == null) return false;
            if (obj1.GetType() != obj2.GetType()) return false;
            // Equality rests on the serialized text, so objects match only when every serialized
            // member produces identical JSON under default settings.
            string obj1JSON = JsonConvert.SerializeObject(obj1);
            string obj2JSON = JsonConvert.SerializeObject(obj2);

            return obj1JSON.Equals(obj2JSON);
        }

        /// <summary>
        ///  After we've determined there's an device type subscribed to
        /// events, we need to return the associated application id.  If
        /// the connected device matches a device id that we want to get
        /// presets for, use that - we also want to make sure the hardware
        /// which owns it has that capability as well, by checking it's
        /// propriety container.  Otherwise, just pass back the id we
        /// know hardware checks are for and get presets using that
        /// </summary>
        /// <returns></returns>
        public static int GetConnectedDeviceIdForGettingPreset()
        {
            // The as-cast yields null both when nothing is connected and when the device is not a
            // CommonDevice, and either case returns -1.
            var device = DeviceManager.DefaultManager.ConnectedDevice() as CommonDevice;
            if (device != null)
            {
                // Receiver and transmitter containers both resolve to the transmitter's
                // ApplicationId, so both get the same id.
                if (device.PropertyContainer is LongBowRx || device.PropertyContainer is LongBowTx)
                {
                    return new LongBowTx().ApplicationId;
                }
                else if (device.PropertyContainer is Dagger)
                {
                    return new Dagger().ApplicationId;
                }
                else
                {
                    // Other containers fall back to the device's own ProductId.
                    return device.ProductId;
                }
            }
            else
            {
                return -1;
            }
        }

        public static bool HasSelriMexDevice()
        {
            int tries = 0;
            bool found = false;
            MMDeviceEnumerator enumerator = new MMDeviceEnumerator();
            // At most five attempts 500 ms apart, so an absent device costs about 2.5 seconds
            // before false is returned.
            do
            {
                MMDeviceCollection devices = enumerator.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active);
                if(devices == null)
                {
                    // A null collection ends the search at once, without retrying.
                    return false;
                }
                MMDevice device = devices.FirstOrDefault(x => x.FriendlyName.Contains(LONGBOW_NAME)
                || x.FriendlyName.Contains(DAGGER_NAME)
                || x.FriendlyName.Contains(DEVICE_NAME_ON_WIN8));
                found = device != null;

                tries++;
                // On Windows 10 apparently it can take a second or two for
                // the device to be ready after copying the INF over, so if
                // it's not there on the first try let's wait a bit
                Thread.Sleep(500);
            } while (!found && tries < 5);

            return found;
        }

        public static bool CheckAnyDeviceInBootLoaderMode(Dictionary<int, DeviceViewModel> connectedDevices)
        {
            bool bootloaderMode = false;
            // True if any connected device reports bootloader mode; an empty dictionary gives
            // false.
            foreach (var deviceViewModel in connectedDevices.Values)
            {
                if (deviceViewModel.Device.PropertyContainer.IsBootloader)
                {
                    bootloaderMode = true;
                }
            }
            return bootloaderMode;
        }

        public static void ShowErrorDialog(string title, string message)
        {
            var dialogInfo = new DialogMessageInfo()
            {
                Message = message,
                Title = title,
                ExitOnClose = false,
            };
            // The dialog is requested by publishing on the NAV_CHANGE_DIALOG channel, and whatever
            // subscribes there is responsible for showing it.
            Common.Messaging.Messenger.DefaultMessenger.Publish("NAV_CHANGE_DIALOG",
                new NavigationMessage(DialogViews.GeneralError, dialogInfo, null), false);
        }

        public static void ShowSuccessDialog(string title, string message)
        {
            var dialogInfo = new DialogMessageInfo()
            {
                Message = message,
                Title = title,
                ExitOnClose = false,
            };
            // Same message as ShowErrorDialog except that it targets DialogViews.Success.
            Common.Messaging.Messenger.DefaultMessenger.Publish("NAV_CHANGE_DIALOG",
                new NavigationMessage(DialogViews.Success, dialogInfo, null), false);
        }
    }
}
