/*
 * Converts between a 0 to 20 slider position and the values sent to or read from the headset. It
 * uses either a fixed linear scale or a volume range queried for the connected device. The
 * microphone and sidetone pairs read that range through TBWinAudioControl on every call, keyed by
 * the product id of the device the EliteUSB manager reports as connected, so a device must be
 * present. Each Send method has a Get counterpart that reverses it.
 */
using System;
using System.Collections.Generic;
using BravoLio.Bridge;
using BravoLio.Bridge.ViewModel;

namespace BravoLio.Helper {
    public class DataHelper {
        #region Instance
        /// <summary>
        /// Created lazily on the first read of Shared; the null check takes no lock.
        /// </summary>
        private static DataHelper _shared;
        public static DataHelper Shared
        {
            get {
                if (_shared == null) {
                    _shared = new DataHelper();
                }
                return _shared;
            }
        }
        #endregion

       /// <summary>
       /// Number of steps the device range is divided into; slider positions run from 0 up to this
       /// value.
       /// </summary>
       private static double MAX_SLIDER_VALUE = 20;

        /// <summary>
        /// Caculate velume for sidetone.
        /// </summary>
        public double CaculateSendValueForSidetone(Dictionary<int, DeviceViewModel> Devices, double sliderValue)
        {
            // Maps the slider to min + step * slider: with a range of -10 to 10 the step is 1, so
            // slider 5 sends -5.
            return this.GetMinMaxValue(false, true) + this.GetStepValue(false) * sliderValue;
        }

        /// <summary>
        /// Caculate velume for sidetone.
        /// </summary>
        public double CaculateGetValueForSidetone(Dictionary<int, DeviceViewModel> Devices, double valueFromDevice) {
            // Reverses the send mapping: with a range of -10 to 10, a device value of -5 gives (-5
            // + 10) / 1 = 5.
            return (valueFromDevice - this.GetMinMaxValue(false, true)) / this.GetStepValue(false);
        }

        public short CaculateGetValue(double valueFromDevice, int maxValue = 20, int minValue = 0)
        {
            // Reverses CaculateSendValue and rounds to the nearest step: 0.5 with the defaults
            // gives 10.
            return (short)Math.Round((valueFromDevice - minValue) * maxValue);
        }

        /// <summary>
        /// Caculate velume for microphone.
        /// </summary>
        public double CaculateSendValueForMicrophone(double sliderValue)
        {
            return this.GetMinMaxValue(true, true) + this.GetStepValue(true) * sliderValue;
        }

        public double CaculateSendValue(double sliderValue, int maxValue = 20, int minValue = 0)
        {
            // Scales a slider position to a fraction: 10 with the defaults gives 0.5.
            return minValue + sliderValue / maxValue;
        }

        public double CaculateGetValueForMicrophone(double valueFromDevice) {
            return (valueFromDevice - this.GetMinMaxValue(true, true)) / this.GetStepValue(true);
        }

        private double GetStepValue(bool isMicrophone) {

            float minVal, maxVal;

            if (isMicrophone) {
                TBWinAudioControl.GetMicVolumeRange((ushort)EliteUSB.DeviceManager.DefaultManager.ConnectedDevice().ProductId, out minVal, out maxVal);
            } else {
                TBWinAudioControl.GetSidetoneVolumeRange((ushort)EliteUSB.DeviceManager.DefaultManager.ConnectedDevice().ProductId, out minVal, out maxVal);
            }

            // Width of one slider step: a range of 0 to 40 gives 2.
            return (double)(maxVal - minVal) / MAX_SLIDER_VALUE;
        }

        private double GetMinMaxValue(bool isMicrophone, bool isGetMin) {

            float minVal, maxVal;

            if (isMicrophone) {
                TBWinAudioControl.GetMicVolumeRange((ushort)EliteUSB.DeviceManager.DefaultManager.ConnectedDevice().ProductId, out minVal, out maxVal);
            } else {
                TBWinAudioControl.GetSidetoneVolumeRange((ushort)EliteUSB.DeviceManager.DefaultManager.ConnectedDevice().ProductId, out minVal, out maxVal);
            }

            // Both bounds are always read; the flag only chooses which one is returned.
            return isGetMin ? minVal : maxVal;
        }
    }
}
