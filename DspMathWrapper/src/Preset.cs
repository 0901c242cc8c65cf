/*
 * Pairs an unmanaged preset pointer with a managed list of groupings, relays change notifications
 * to subscribers, and flattens the groupings into helper objects for saving. GetModuleHelperList
 * walks groupings and modules in list order and emits one helper per module, each holding one
 * helper per input. Dispose hands off to Dispose(true), then stops the finalizer.
 */
using System;
using System.Collections.Generic;

namespace DspMathWrapper
{
    public partial class Preset : IDisposable
    {
        public String mLoggerString;

        private unsafe IDspPreset* mPreset;

        private List<Dsp_Grouping> mDspGroupings;
        public List<Dsp_Grouping> DspGroupings
        {
            get { return mDspGroupings; }
        }

        private DspPresetChangedHandler mPresetChanged;

        public void RaisePresetChanged(DspPresetChangedEventArgs e)
        {
            // The delegate field is null while no handler is attached, so invoking it unchecked
            // would throw.
            if (mPresetChanged != null)
                mPresetChanged(this, e);
        }

        #region Extract settings for saving 
  
        public List<ModuleDeserializeHelper> GetModuleHelperList()
        {
            var tModuleList = new List<ModuleDeserializeHelper>();
            for (int i = 0; i < mDspGroupings.Count; i++)
            {
                var tGrouping = mDspGroupings[i];
                for (int j = 0; j < tGrouping.DspModules.Count; j++)
                {
                    var tModule = tGrouping.DspModules[j];
                    var tModuleHelper = new ModuleDeserializeHelper();
                    var tInputHelpers = new List<InputDeserializeHelper>();
                    // Each module is identified by the string form of its Identifier, so loading
                    // has to match on that text.
                    tModuleHelper.Identifier = tModule.Identifier.ToString();
                    foreach (var tDspInput in tModule.DspInputs)
                    {
                        var tInput = tDspInput.Value;
                        var tInputHelper = new InputDeserializeHelper();
                        tInputHelper.InputType = tDspInput.Key.ToString();
                        // A discrete input keeps an index as its value, which the cast turns into
                        // a position in the descriptor list, so a value of 2 saves the text of the
                        // third descriptor.
                        if (tInput.InputType == Dsp_InputUIType.Discrete)
                            tInputHelper.Value = tInput.DiscreteInputDescriptors[(int)tInput.Value];
                        else
                            tInputHelper.Value = tInput.Value.ToString();
                        tInputHelpers.Add(tInputHelper);
                    }
						  tModuleHelper.DspInputs = tInputHelpers;
                    tModuleList.Add(tModuleHelper);
                }

            }
            return tModuleList;
        }
        #endregion

        #region Events

        #region PresetChanged
        public delegate void DspPresetChangedHandler(object sender, DspPresetChangedEventArgs e);

        /// <summary>
        /// Both accessors edit the private field, which lets RaisePresetChanged invoke the combined
        /// handlers directly.
        /// </summary>
        public virtual event DspPresetChangedHandler PresetChanged
        {
            add { mPresetChanged += value; }
            remove { mPresetChanged -= value; }
        }
        #endregion PresetChanged

        #region GroupingChanged
        /// <summary>
        /// Forwards a grouping's change to preset subscribers with the same arguments.
        /// </summary>
        private void OnGroupingChanged(object sender, DspPresetChangedEventArgs e)
        {
            RaisePresetChanged(e);
        }
        #endregion GroupingChanged

        #endregion Events

        #region deconstruct

        public void Dispose()
        {
            Dispose( true );
            // Once resources are released explicitly, the finalizer no longer needs to run.
            GC.SuppressFinalize( this );
        }
        #endregion deconstruct
    }
}
