/*
 * Holds one EQ preset as plain mutable state: a list of per-band IIR filter settings (type, gain,
 * frequency, Q) plus payload-wide index, calibration, sample rate, left and right gain, and a band
 * count. Nothing here checks values or keeps bandCount matched to the length of the band list,
 * since each is set on its own. DataConverter fills every field from a library payload, but going
 * the other way it reads only the band list.
 */
using System.Collections.Generic;

namespace Common.Gardavex.Model
{
    /// <summary>
    /// An EQ settings pay load
    /// </summary>
    public class GardavexEQPayload
    {
        /// <summary>
        /// EQIDParam contains one IIR filter info 
        /// </summary>
        public class EQIDParam
        {
            /// <summary>
            /// One filter band; all four values start at zero until set, and no range is enforced.
            /// </summary>
            private int bandType;
            private float gainValue;
            private float frequency;
            private float qValue;

            public int getBandType()
            {
                return bandType;
            }
            public void setBandType(int bandType)
            {
                this.bandType = bandType;
            }
            public float getGainValue()
            {
                return gainValue;
            }
            public void setGainValue(float gainValue)
            {
                this.gainValue = gainValue;
            }
            public float getFrequency()
            {
                return frequency;
            }
            public void setFrequency(float frequency)
            {
                this.frequency = frequency;
            }
            public float getQValue()
            {
                return qValue;
            }
            public void setQValue(float qValue)
            {
                this.qValue = qValue;
            }
        }

        /// <summary>
        /// Starts at -1, so a payload built here and never set reports an index of -1 rather than
        /// 0.
        /// </summary>
        private int index = -1;
        private float calibration = 0;
        /// <summary>
        /// Defaults to 44100; the converter overwrites it with the library value when reading a
        /// payload.
        /// </summary>
        private int sampleRate = 44100;
        private float leftGain = 0;
        private float rightGain = 0;
        /// <summary>
        /// Set on its own and not derived from iirParams, so the two can disagree if callers change
        /// only one of them.
        /// </summary>
        private float bandCount;
        /// <summary>
        /// Null until setIirParams is called.
        /// </summary>
        private List<EQIDParam> iirParams;

        /// <summary>
        /// getIndex
        /// </summary>
        /// <example>
        /// <code>
        /// int result = getIndex();
        /// </code>
        /// </example>
        /// <returns> indix。 </returns>
        public int getIndex()
        {
            return index;
        }
        public void setIndex(int index)
        {
            this.index = index;
        }
        public float getCalibration()
        {
            return calibration;
        }
        public void setCalibration(float calibration)
        {
            this.calibration = calibration;
        }
        public int getSampleRate()
        {
            return sampleRate;
        }
        public void setSampleRate(int sampleRate)
        {
            this.sampleRate = sampleRate;
        }
        public float getLeftGain()
        {
            return leftGain;
        }
        public void setLeftGain(float leftGain)
        {
            this.leftGain = leftGain;
        }
        public float getRightGain()
        {
            return rightGain;
        }
        public void setRightGain(float rightGain)
        {
            this.rightGain = rightGain;
        }
        public float getBandCount()
        {
            return bandCount;
        }
        public void setBandCount(float bandCount)
        {
            this.bandCount = bandCount;
        }
        /// <summary>
        /// Returns the list reference itself, so adding or removing bands through it changes this
        /// payload.
        /// </summary>
        public List<EQIDParam> getIirParams()
        {
            return iirParams;
        }
        public void setIirParams(List<EQIDParam> iirParams)
        {
            this.iirParams = iirParams;
        }
    }
}
