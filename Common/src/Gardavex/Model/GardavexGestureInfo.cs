using System;

namespace Common.Gardavex.Model
{
    /// <summary>
    /// Gesture id and action id pair
    /// </summary>
    public class GardavexGestureInfo
    {
        /// <summary>
        /// GestureId
        /// </summary>
        public enum GestureId
        {
            /// <summary>
            /// SINGLE TAP LEFT
            /// </summary>
            SINGLE_TAP_LEFT = 1,
            /// <summary>
            /// SINGLE TAP RIGHT
            /// </summary>
            SINGLE_TAP_RIGHT = 2,
            /// <summary>
            /// DOUBLE TAP LEFT
            /// </summary>
            DOUBLE_TAP_LEFT = 3,
            /// <summary>
            /// DOUBLE TAP RIGHT
            /// </summary>
            DOUBLE_TAP_RIGHT = 4,
            /// <summary>
            /// LONG PRESS LEFT
            /// </summary>
            LONG_PRESS_LEFT = 5,
            /// <summary>
            /// LONG PRESS RIGHT
            /// </summary>
            LONG_PRESS_RIGHT = 6,
            /// <summary>
            /// TRIPLE TAP LEFT
            /// </summary>
            TRIPLE_TAP_LEFT = 7,
            /// <summary>
            /// TRIPLE TAP RIGHT
            /// </summary>
            TRIPLE_TAP_RIGHT = 8,
            /// <summary>
            /// DLONG LEFT
            /// </summary>
            DLONG_LEFT = 9,
            /// <summary>
            /// DLONG RIGHT
            /// </summary>
            DLONG_RIGHT = 10,
            /// <summary>
            /// LEFT ALL
            /// </summary>
            LEFT_ALL = 253,
            /// <summary>
            /// RIGHT ALL
            /// </summary>
            RIGHT_ALL = 254,
            /// <summary>
            /// ALL
            /// </summary>
            ALL = 255
        }

        /// <summary>
        /// ActionId
        /// </summary>
        public enum ActionId
        {
            /// <summary>
            /// NONE ACTION
            /// </summary>
            ACTION_NONE = 0,
            /// <summary>
            /// VOLUME UP
            /// </summary>
            VOLUME_UP = 1,
            /// <summary>
            /// VOLUME DOWN
            /// </summary>
            VOLUME_DOWN = 2,
            /// <summary>
            /// ANC
            /// </summary>
            ANC = 3,
            /// <summary>
            /// PASS THROUGH
            /// </summary>
            PASS_THROUGH = 5,
            /// <summary>
            /// NEXT TRACK
            /// </summary>
            NEXT_TRACK = 6,
            /// <summary>
            /// PREVIOUS TRACK
            /// </summary>
            PREVIOUS_TRACK = 7,
            /// <summary>
            /// PLAY_PAUSE
            /// </summary>
            PLAY_PAUSE = 8,
            /// <summary>
            /// SWITCH ANC AND PASSTROUGH
            /// </summary>
            SWITCH_ANC_AND_PASSTHROUGH = 10,
            /// <summary>
            /// WAKE UP SIRI
            /// </summary>
            WAKE_UP_SIRI = 160,
            /// <summary>
            /// WAKE UP SIRI NOTIFY
            /// </summary>
            WAKE_UP_SIRI_NOTIFY = 161,
            /// <summary>
            /// GSOUND CANCEL
            /// </summary>
            GSOUND_CANCEL = 162,
            /// <summary>
            /// GSOUND NOTIFY
            /// </summary>
            GSOUND_NOTIFY = 163,
            /// <summary>
            /// GSOUND QUERY
            /// </summary>
            GSOUND_QUERY = 164,
            /// <summary>
            /// WAKE UP ALEXA TAP
            /// </summary>
            WAKE_UP_ALEXA_TAP = 165,
            /// <summary>
            /// WAKE UP ALEXA HOLD
            /// </summary>
            WAKE_UP_ALEXA_HOLD = 166,
            /// <summary>
            /// WAKE UP XIAOWEI TAP
            /// </summary>
            WAKE_UP_XIAOWEI_TAP = 167,
            /// <summary>
            /// WAKE UP XIAOWEI HOLD
            /// </summary>
            WAKE_UP_XIAOWEI_HOLD = 168,
            /// <summary>
            /// WAKE UP XIAOAI TAP
            /// </summary>
            WAKE_UP_XIAOAI_TAP = 169,
            /// <summary>
            /// WAKE UP XIAOAI HOLD
            /// </summary>
            WAKE_UP_XIAOAI_HOLD = 170,
            /// <summary>
            /// SWITCH EQ
            /// </summary>
            SWITCH_EQ = 208,
            /// <summary>
            /// ACTION DEFAULT
            /// </summary>
            ACTION_DEFAULT = 209,
            /// <summary>
            /// SHARE MODE SWITCH
            /// </summary>
            SHARE_MODE_SWITCH = 210,
            /// <summary>
            /// SHARE MODE FOLLOWER SWITCH
            /// </summary>
            SHARE_MODE_FOLLOWER_SWITCH = 211
        }

        /// <summary>
        /// SideId
        /// </summary>
        public enum SideId
        {
            /// <summary>
            /// LEFT ALL
            /// </summary>
            LEFT_ALL = 253,
            /// <summary>
            /// RIGHT ALL
            /// </summary>
            RIGHT_ALL = 254,
            /// <summary>
            /// ALL
            /// </summary>
            ALL = 255
        }

        /// <summary>
        /// Ids are plain ints, so values outside GestureId and ActionId pass through unchanged.
        /// Left gestures use the odd ids 1 to 9 and right gestures the even ids 2 to 10. The group
        /// values 253 to 255 are not handled by ConvertToGestureSettings.
        /// </summary>
        private int _gesture_id;
        private int _action_id;

        /// <summary>
        /// Leaves both ids at 0. For the action that equals ACTION_NONE, but no GestureId member
        /// has the value 0.
        /// </summary>
        public GardavexGestureInfo()
        {

        }
        /// <summary>
        /// Both parameters are ints, so swapping gesture and action still compiles. No range check
        /// is made.
        /// </summary>
        public GardavexGestureInfo(int gestureId, int actionId)
        {
            this._gesture_id = gestureId;
            this._action_id = actionId;
        }

        /// <summary>
        /// getGestureId
        /// </summary>
        /// <example>
        /// <code>
        /// getGestureId();
        /// </code>
        /// </example>
        /// <returns> gesture id。 </returns>
        public int getGestureId()
        {
            // Returns the raw int, so callers compare it against enum members cast to int.
            return _gesture_id;
        }
        public void setGestureId(int gestureId)
        {
            this._gesture_id = gestureId;
        }
        /// <summary>
        /// May hold any int the device or caller supplied, not only ActionId members.
        /// </summary>
        public int getActionId()
        {
            return _action_id;
        }
        public void setActionId(int actionId)
        {
            this._action_id = actionId;
        }
        /// <summary>
        /// This is named toString, so it does not override object.ToString, and string formatting
        /// will not call it. For gesture 3 and action 8 it returns "GestureInfo{gestureId=3,
        /// actionId=8}".
        /// </summary>
        public String toString()
        {
            return "GestureInfo{gestureId=" + _gesture_id + ", actionId=" + _action_id + "}";
        }
    }
}
