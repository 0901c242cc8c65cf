/*
 * Translates between the Gardavex model classes and LibControl structures, and formats bytes as
 * hex text. EQ data goes both ways through per-band loops that copy type, gain, frequency and Q in
 * list order, and settings wrap a payload only for high category ids. Gestures map between a flat
 * LibControl record with one action field per gesture and a list of id and action pairs. All
 * methods are static and keep no state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.Gardavex.Model;

namespace Common.Gardavex.Utility
{
    public static class DataConverter
    {
        /// <summary>
        /// Writes each byte as two uppercase hex digits followed by Sep, then cuts the trailing
        /// separator; for {0x0A, 0xFF} and ":" the builder holds "0A:FF:" and the result is
        /// "0A:FF". A null or empty array gives an empty string without touching Sep.
        /// </summary>
        public static string byteArrayToHexString(byte[] Data, string Sep)
        {
            if (Data == null || Data.Length == 0)
            {
                return "";
            }
            else
            {
                StringBuilder sb = new StringBuilder("");

                for (int i = 0; i < Data.Length; i++)
                {
                    sb.Append(Data[i].ToString("X2"));
                    sb.Append(Sep);
                }

                string sData = sb.ToString();
                // Drops exactly Sep.Length characters, which is the separator appended after the
                // last byte; with an empty Sep nothing is removed.
                return sData.Substring(0, sData.Length - Sep.Length);
            }
        }

        /// <summary>
        /// Builds one library EqParameter per list entry, in list order. Only the band list comes
        /// from the input. The other constructor arguments are fixed constants such as 44100, so
        /// index, gains and calibration held on an GardavexEQPayload are not carried over.
        /// </summary>
        public static LibControl.EqPayload ConvertToEqPayloadStruct(List<GardavexEQPayload.EQIDParam> eqParam)
        {
            // The band count passed to the library is the list length, so an empty list yields a
            // zero-band payload with an empty array.
            int bandCount = eqParam.Count;
            LibControl.EqParameter[] parameters = new LibControl.EqParameter[bandCount];


            for (int i = 0; i < bandCount; ++i)
            {
                parameters[i] = new LibControl.EqParameter(eqParam[i].getBandType(), eqParam[i].getGainValue(), eqParam[i].getFrequency(), eqParam[i].getQValue());
            }

            return new LibControl.EqPayload(0, bandCount, 44100, 0.0, 0.0, 0.0, parameters);
        }

        public static GardavexEQPayload ConvertToEqPayload(LibControl.EqPayload struc)
        {
            // The loop length comes from the parameters array, not from the struct's own bandCount
            // field.
            int bandCount = struc.parameters.Length;
            List<GardavexEQPayload.EQIDParam> param = new List<GardavexEQPayload.EQIDParam>();

            for (int i = 0; i < bandCount; ++i)
            {
                GardavexEQPayload.EQIDParam eqParam = new GardavexEQPayload.EQIDParam();
                eqParam.setBandType(struc.parameters[i].bandType);
                // Frequency, gain and Q are cast to float on the way in; band type is assigned
                // unchanged.
                eqParam.setFrequency((float)struc.parameters[i].frequency);
                eqParam.setGainValue((float)struc.parameters[i].gainValue);
                eqParam.setQValue((float)struc.parameters[i].qValue);
                param.Add(eqParam);
            }

            GardavexEQPayload eqPayload = new GardavexEQPayload();
            eqPayload.setIndex(struc.index);
            eqPayload.setCalibration((float)struc.calibration);
            eqPayload.setSampleRate(struc.sampleRate);
            eqPayload.setLeftGain((float)struc.leftGain);
            eqPayload.setRightGain((float)struc.rightGain);
            // Copied as stored rather than recomputed from the number of bands read above.
            eqPayload.setBandCount(struc.bandCount);
            eqPayload.setIirParams(param);
            return eqPayload;
        }

        public static GardavexEQSettings ConvertToEqSettings(LibControl.EqSettings struc)
        {
            GardavexEQSettings eqSettings = new GardavexEQSettings();
            eqSettings.setCategoryId(struc.categoryId);
            eqSettings.setStatus(struc.status);

            // Category ids above 100 carry a payload, and only the first element of payload is
            // converted; for 101 the result holds that payload, for 100 or below it holds null.
            if (struc.categoryId > 100)
            {
                eqSettings.setEqPayload(ConvertToEqPayload(struc.payload[0]));
            }
            else
            {
                eqSettings.setEqPayload(null);
            }

            return eqSettings;
        }

        /// <summary>
        /// Always returns ten entries: the five left gestures (ids 1, 3, 5, 7, 9) followed by the
        /// five right ones (2, 4, 6, 8, 10), each paired with its matching action field. The
        /// LEFT_ALL, RIGHT_ALL and ALL ids never appear.
        /// </summary>
        public static List<GardavexGestureInfo> ConvertToGestureInfoList(LibControl.GestureSettings settings)
        {
            List<GardavexGestureInfo> gardavexGestureInfos = new List<GardavexGestureInfo>();
            gardavexGestureInfos.Add(new GardavexGestureInfo((int)GardavexGestureInfo.GestureId.SINGLE_TAP_LEFT, settings.single_tap_left_action));
            gardavexGestureInfos.Add(new GardavexGestureInfo((int)GardavexGestureInfo.GestureId.DOUBLE_TAP_LEFT, settings.double_tap_left_action));
            gardavexGestureInfos.Add(new GardavexGestureInfo((int)GardavexGestureInfo.GestureId.LONG_PRESS_LEFT, settings.long_press_left_action));
            gardavexGestureInfos.Add(new GardavexGestureInfo((int)GardavexGestureInfo.GestureId.TRIPLE_TAP_LEFT, settings.triple_tap_left_action));
            gardavexGestureInfos.Add(new GardavexGestureInfo((int)GardavexGestureInfo.GestureId.DLONG_LEFT, settings.dlong_left_action));
            gardavexGestureInfos.Add(new GardavexGestureInfo((int)GardavexGestureInfo.GestureId.SINGLE_TAP_RIGHT, settings.single_tap_right_action));
            gardavexGestureInfos.Add(new GardavexGestureInfo((int)GardavexGestureInfo.GestureId.DOUBLE_TAP_RIGHT, settings.double_tap_right_action));
            gardavexGestureInfos.Add(new GardavexGestureInfo((int)GardavexGestureInfo.GestureId.LONG_PRESS_RIGHT, settings.long_press_right_action));
            gardavexGestureInfos.Add(new GardavexGestureInfo((int)GardavexGestureInfo.GestureId.TRIPLE_TAP_RIGHT, settings.triple_tap_right_action));
            gardavexGestureInfos.Add(new GardavexGestureInfo((int)GardavexGestureInfo.GestureId.DLONG_RIGHT, settings.dlong_right_action));
            return gardavexGestureInfos;
        }

        /// <summary>
        /// Starts from a fresh GestureSettings, stores the side id, then writes each list entry's
        /// action into the field for its gesture id. Gestures missing from the list keep the values
        /// the new instance starts with.
        /// </summary>
        public static LibControl.GestureSettings ConvertToGestureSettings(GardavexGestureInfo.SideId sideId, List<GardavexGestureInfo> infoList)
        {
            LibControl.GestureSettings settings = new LibControl.GestureSettings();
            int size = infoList.Count;
            settings.side_id = (int)sideId;

            for (int i = 0; i < size; ++i)
            {
                // Ids without a case, such as 253 to 255, match nothing and are ignored; if one
                // gesture id appears twice, the later entry's action wins.
                switch (infoList[i].getGestureId())
                {
                    case (int)GardavexGestureInfo.GestureId.SINGLE_TAP_LEFT:
                        settings.single_tap_left_action = infoList[i].getActionId();
                        break;

                    case (int)GardavexGestureInfo.GestureId.DOUBLE_TAP_LEFT:
                        settings.double_tap_left_action = infoList[i].getActionId();
                        break;

                    case (int)GardavexGestureInfo.GestureId.LONG_PRESS_LEFT:
                        settings.long_press_left_action = infoList[i].getActionId();
                        break;

                    case (int)GardavexGestureInfo.GestureId.TRIPLE_TAP_LEFT:
                        settings.triple_tap_left_action = infoList[i].getActionId();
                        break;

                    case (int)GardavexGestureInfo.GestureId.DLONG_LEFT:
                        settings.dlong_left_action = infoList[i].getActionId();
                        break;

                    case (int)GardavexGestureInfo.GestureId.SINGLE_TAP_RIGHT:
                        settings.single_tap_right_action = infoList[i].getActionId();
                        break;

                    case (int)GardavexGestureInfo.GestureId.DOUBLE_TAP_RIGHT:
                        settings.double_tap_right_action = infoList[i].getActionId();
                        break;

                    case (int)GardavexGestureInfo.GestureId.LONG_PRESS_RIGHT:
                        settings.long_press_right_action = infoList[i].getActionId();
                        break;

                    case (int)GardavexGestureInfo.GestureId.TRIPLE_TAP_RIGHT:
                        settings.triple_tap_right_action = infoList[i].getActionId();
                        break;

                    case (int)GardavexGestureInfo.GestureId.DLONG_RIGHT:
                        settings.dlong_right_action = infoList[i].getActionId();
                        break;
                }
            }

            return settings;
        }

    }
}
