/*
 * A single shared instance that connects to a native audio effects library through LorbeVelAPI,
 * and validates and routes parameter and sub-preset writes to the right native handle.
 * Construction loads the 64-bit DLL and opens five handles: game and chat for two handle kinds,
 * plus one capture handle. It then fills two tables that record, per id, the value range, the
 * capture flag, the SFX/MFX type and the internal endpoint. Setters and getters look the id up,
 * check the value or endpoint, and pick a handle from that record. Validation failures throw,
 * while native failures come back as false or 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MaxxAudioAPOShellCS.Native;

// Utility functions to access the Maxx Audio software platform.
namespace MaxxAudioTB_API
{
    /// <summary>
    /// Holds the bounds, step and default for one control, and Parameter repeats the id it is
    /// stored under. SetParameter checks only Min and Max, both inclusive.
    /// </summary>
    public class DataRange
    {
        public uint Parameter { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public double Step { get; set; }
        public double DefaultValue { get; set; }
    }

    public class WavesAPI
    {
        // This enum is for external consumption.
        public enum EndPoint
        {
            /// <summary>
            /// Default means the endpoint registered for the control. The casts rely on numbers: 0
            /// becomes EndPointInternal.Both, and Game and Chat share their values with the
            /// internal enum, so the two enums must keep these numbers aligned.
            /// </summary>
            Default = 0,
            Game = 1,
            Chat = 2,
            // Microphone matches no single internal endpoint: only controls registered to Both
            // accept it, and those are written to both (capture ones to the capture handle).
            Microphone = 3,
            // The chat EQ's endpoint.
            Preset = Chat
        }

        /// <summary>
        /// Gives the bit value of a sub-preset id, e.g. SUBTYPE_NX_MOVIE (2) gives 4 and
        /// SUBTYPE_CHAT_QUIET (16) gives 65536.
        /// </summary>
        private static int PresetType(int index)
        { return 1 << index; }
        
        // This enum is for internal configuration.
        enum EndPointInternal
        {
            /// <summary>
            /// On a control, Both means a Default write goes to chat and then to game, and any
            /// explicit endpoint passes IsLegalEP.
            /// </summary>
            Both = 0,
            Game = 1,
            Chat = 2
        }
        enum Type
        {
            /// <summary>
            /// In the setters, Both selects the SFX handle and the MFX handle of an endpoint; no
            /// control or sub-preset below is registered with it.
            /// </summary>
            Both = 0,
            MFX = 1,
            SFX = 2
        }

        /// <summary>
        /// Routing for one sub-preset; GetConnectionForSubPreset reads these three fields to choose
        /// a single handle.
        /// </summary>
        private struct SubTypeInfo
        {
            public bool IsCapture { get; set; }
            public Type Type { get; set; }
            public EndPointInternal EndPointInternal { get; set; }
        }

        /// <summary>
        /// Routing plus range for one parameter id. IsCapture overrides endpoint and type, so such
        /// controls are written only to the capture handle.
        /// </summary>
        private struct Control
        {
            public bool IsCapture { get; set; }
            public Type Type { get; set; }
            public EndPointInternal EndPointInternal { get; set; }
            public DataRange Range { get; set; }
        }

        /// <summary>
        /// Keyed by parameter id and filled once in the constructor. Dictionary.Add throws on a
        /// repeated id, so a duplicate registration fails construction.
        /// </summary>
        private Dictionary<uint, Control> _paramsDefinition = new Dictionary<uint, Control>();
        /// <summary>
        /// Keyed by sub-preset id and filled once in the constructor, with the same duplicate rule
        /// as the parameter table.
        /// </summary>
        private Dictionary<uint, SubTypeInfo> _subTypeDefinition = new Dictionary<uint, SubTypeInfo>();

        /// <summary>
        /// Native handles that stay zero until Initialize sets them and return to zero after
        /// Disconnect. The TypeC pair takes SFX writes, the TypeA render pair takes MFX writes, and
        /// TypeA_Capture takes every capture control.
        /// </summary>
        private IntPtr m_WFXHandleTypeA_Render_Chat = IntPtr.Zero;
        private IntPtr m_WFXHandleTypeA_Render_Game = IntPtr.Zero;
        private IntPtr m_WFXHandleTypeA_Capture = IntPtr.Zero;
        private IntPtr m_WFXHandleTypeC_NX_Game = IntPtr.Zero;
        private IntPtr m_WFXHandleTypeC_NX_Chat = IntPtr.Zero;

        /// <summary>
        /// Created eagerly by the static initializer. If the constructor throws (DLL not loaded or
        /// a 32-bit process), the first use of the class raises a TypeInitializationException.
        /// </summary>
        private static WavesAPI _instance = new WavesAPI();

        /// <summary>
        /// Handles are opened before the tables are built. The tables do not depend on them, but a
        /// throw from Initialize stops construction before either table is filled.
        /// </summary>
        private WavesAPI()
        {
            Initialize();
            BuildParameters();
            BuildSubTypes();
        }

        /// <summary>
        /// Releases any handles still open when the instance is collected.
        /// </summary>
        ~WavesAPI()
        {
            Disconnect();
        }

        /// <summary>
        /// Every sub-preset is registered as non-capture. The NX and SHH ids are Game SFX, except
        /// SUBTYPE_NX_MFX, which is Game MFX, and every chat id is Chat MFX. These choices decide
        /// which handle SetSubtype writes to.
        /// </summary>
        private void BuildSubTypes()
        {
            // This include everything we have now an all the SubPresets
            // A "Preset" is the 32 bits representation that is represented in the internal line 

            // Game SUBTYPEs
            AddSubType(SubPresets.SUBTYPE_NX_ON_OFF, false, Type.SFX, EndPointInternal.Game);
            AddSubType(SubPresets.SUBTYPE_NX_GAME, false, Type.SFX, EndPointInternal.Game);
            AddSubType(SubPresets.SUBTYPE_NX_MOVIE, false, Type.SFX, EndPointInternal.Game);
            AddSubType(SubPresets.SUBTYPE_NX_MUSIC, false, Type.SFX, EndPointInternal.Game);
            AddSubType(SubPresets.SUBTYPE_SHH_ON_OFF, false, Type.SFX, EndPointInternal.Game);
            AddSubType(SubPresets.SUBTYPE_SHH_LEGACY, false, Type.SFX, EndPointInternal.Game);
            AddSubType(SubPresets.SUBTYPE_SHH_1, false, Type.SFX, EndPointInternal.Game);
            AddSubType(SubPresets.SUBTYPE_SHH_2, false, Type.SFX, EndPointInternal.Game);
            AddSubType(SubPresets.SUBTYPE_NX_MFX, false, Type.MFX, EndPointInternal.Game);

            // Chat SUBTYPEs
            AddSubType(SubPresets.SUBTYPE_CHAT_BOOST_ON_OFF, false, Type.MFX, EndPointInternal.Chat);
            AddSubType(SubPresets.SUBTYPE_CHAT_BOOST_1, false, Type.MFX, EndPointInternal.Chat);
            AddSubType(SubPresets.SUBTYPE_CHAT_BOOST_2, false, Type.MFX, EndPointInternal.Chat);
            AddSubType(SubPresets.SUBTYPE_CHAT_BOOST_3, false, Type.MFX, EndPointInternal.Chat);
            AddSubType(SubPresets.SUBTYPE_CHAT_SIGNATURE_SOUND, false, Type.MFX, EndPointInternal.Chat);
            AddSubType(SubPresets.SUBTYPE_CHAT_CLARITY, false, Type.MFX, EndPointInternal.Chat);
            AddSubType(SubPresets.SUBTYPE_CHAT_LOUD, false, Type.MFX, EndPointInternal.Chat);
            AddSubType(SubPresets.SUBTYPE_CHAT_QUIET, false, Type.MFX, EndPointInternal.Chat);
        }

        /// <summary>
        /// After the id, the arguments are the capture flag, type and internal endpoint, then min,
        /// max, step and default.
        /// </summary>
        private void BuildParameters()
        {
            // This includes every supported endpoint configuration.
            // It is a bit twisted as the WFX APIs have strange define list.
            // We are trying to be as restrictive as possible

            // Please note that most MFX params can be used in both chat and game but have to be
            // set on either in order to take effect

            // SFX
            AddParam(Parameters.GameDialogBoostOnOff, false, Type.SFX, EndPointInternal.Game, 0, 1, 1, 0);
            AddParam(Parameters.GameDialogBoostIntensity, false, Type.SFX, EndPointInternal.Game, 0, 100, 1, 50);
            // The Type argument, not the section heading, picks the handle. Treble, bass and
            // stereo widener are MFX, so they go to the game render handle, while dialog boost
            // goes to the game NX handle.
            AddParam(Parameters.GameTrebleBoostOnOff, false, Type.MFX, EndPointInternal.Game, 0, 1, 1, 0);
            AddParam(Parameters.GameTrebleBoostIntensity, false, Type.MFX, EndPointInternal.Game, 0, 100, 1, 0);
            AddParam(Parameters.GameBassBoostOnOff, false, Type.MFX, EndPointInternal.Game, 0, 1, 1, 0);
            AddParam(Parameters.GameBassBoostIntensity, false, Type.MFX, EndPointInternal.Game, 0, 100, 1, 50);
            AddParam(Parameters.GameStereoWidenerOnOff, false, Type.MFX, EndPointInternal.Game, 0, 1, 1, 0);
            AddParam(Parameters.SHHVolume, false, Type.SFX, EndPointInternal.Game, 0, 1, 0.01, 0);
            AddParam(Parameters.WavesNxPresetsAmbience, false, Type.SFX, EndPointInternal.Game, 0, 100, 1, 17);
            AddParam(Parameters.WavesNxPresetsStereoAngle, false, Type.SFX, EndPointInternal.Game, 0, 180, 1, 60);
            AddParam(Parameters.WavesNxPresetsSurroundAngle, false, Type.SFX, EndPointInternal.Game, 0, 180, 1, 90);

            // MFX
            AddParam(Parameters.GameEQBand1Gain, false, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            AddParam(Parameters.GameEQBand2Gain, false, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            AddParam(Parameters.GameEQBand3Gain, false, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            AddParam(Parameters.GameEQBand4Gain, false, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            AddParam(Parameters.GameEQBand5Gain, false, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            AddParam(Parameters.GameEQBand6Gain, false, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            AddParam(Parameters.GameEQBand7Gain, false, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            AddParam(Parameters.GameEQBand8Gain, false, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            AddParam(Parameters.GameEQBand9Gain, false, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            AddParam(Parameters.GameEQBand10Gain, false, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            // Microphone bands are also Both, but IsCapture sends every write to the capture
            // handle whatever endpoint is passed.
            AddParam(Parameters.MicrophoneEQBand1Gain, true, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            AddParam(Parameters.MicrophoneEQBand2Gain, true, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            AddParam(Parameters.MicrophoneEQBand3Gain, true, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            AddParam(Parameters.MicrophoneEQBand4Gain, true, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            AddParam(Parameters.MicrophoneEQBand5Gain, true, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            AddParam(Parameters.MicrophoneEQBand6Gain, true, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            AddParam(Parameters.MicrophoneEQBand7Gain, true, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            AddParam(Parameters.MicrophoneEQBand8Gain, true, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            AddParam(Parameters.MicrophoneEQBand9Gain, true, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            AddParam(Parameters.MicrophoneEQBand10Gain, true, Type.MFX, EndPointInternal.Both, -18, 18, 0.1, 0);
            // The mix spans -1 to 1. It is Both but outside the EQ id span, so it is written to
            // chat and game even when an explicit endpoint is given.
            AddParam(Parameters.GameChatMix, false, Type.MFX, EndPointInternal.Both, -1, 1, 0.01, 0);
            AddParam(Parameters.NoiseGateOnOff, true, Type.MFX, EndPointInternal.Both, 0, 1, 1, 0);
            // The threshold range is entirely negative, and its default sits at the lower bound,
            // -140.
            AddParam(Parameters.NoiseGateThreshold, true, Type.MFX, EndPointInternal.Both, -140, -30, 1, -140);
            AddParam(Parameters.MicBoostIntensity, true, Type.MFX, EndPointInternal.Both, 0, 20, 0.1, 0);
            // The head settings are SFX on Game only, so passing Chat or Microphone for them makes
            // IsLegalEP throw.
            AddParam(Parameters.NxHeadCircumference, false, Type.SFX, EndPointInternal.Game, 35, 75, 0.1, 55);
            AddParam(Parameters.NxHeadInterAuralArc, false, Type.SFX, EndPointInternal.Game, 15, 40, 0.1, 25);

            
        }

        /// <summary>
        /// Builds one Control and stores it under paramId. The id is also copied into
        /// Range.Parameter, so a DataRange handed out still names its control.
        /// </summary>
        private void AddParam(uint paramId, bool isCapture, Type type, EndPointInternal endPointInternal, double min, double max, double step, double defaultValue)
        {
            Control control = new Control();
            control.IsCapture = isCapture;
            control.EndPointInternal = endPointInternal;
            control.Type = type;
            control.Range = new DataRange
            {
                Min = min,
                Max = max,
                Step = step,
                DefaultValue = defaultValue,
                Parameter = paramId
            };
            _paramsDefinition.Add(paramId, control);
        }

        /// <summary>
        /// Stores the routing for one sub-preset id. There is no range here because
        /// SubtypeValueSupported accepts only 0 or 1.
        /// </summary>
        private void AddSubType(uint subTypeId, bool isCapture, Type type, EndPointInternal endPointInternal)
        {
            SubTypeInfo subtype = new SubTypeInfo();
            subtype.IsCapture = isCapture;
            subtype.EndPointInternal = endPointInternal;
            subtype.Type = type;
            _subTypeDefinition.Add(subTypeId, subtype);
        }

        public bool IsInitialized()
        {
            return true;
        }

        public bool Initialize(bool bRegisterPresetChangedCallback = true)
        {
            // This connect to all types of handles.
            String productName = "MaxxAudioClientTB";
            
            // 32 bit product does not exist, and 32 bit binaries fail in several ways when being looked for.
            String dllName = "";
            // IntPtr.Size is 8 only in a 64-bit process; otherwise this throws before the DLL is
            // touched.
            if (IntPtr.Size == 8)
            {
                // 64-bit
                dllName = "MaxxAudioAPOShell64.dll";
            }
            else
            {
                // 32-bit
                throw new System.Exception("Version supports only 64 bit configuration");
            }

            // LoadDll must succeed before any LorbeVel call. If it fails, an exception is thrown
            // and the existing handles are left as they were.
            if (MaxxAudioAPOShellCS.Native.LorbeVelAPI.LoadDll(dllName))
            {
                // Releasing the existing handles first lets Initialize be called again without
                // leaving the previous five open.
                Disconnect();

                // These open the game handles of the render (TypeA) and NX (TypeC) kinds; the same
                // two kinds are opened again for chat below, and the kind numbers are passed
                // through unchanged.
                m_WFXHandleTypeA_Render_Game = LorbeVelAPI.LorbeVel_Initialize(productName, 22, "GAME");
                m_WFXHandleTypeC_NX_Game = LorbeVelAPI.LorbeVel_Initialize(productName, 24, "GAME");

                m_WFXHandleTypeA_Render_Chat = LorbeVelAPI.LorbeVel_Initialize(productName, 22, "CHAT");
                m_WFXHandleTypeC_NX_Chat = LorbeVelAPI.LorbeVel_Initialize(productName, 24, "CHAT");

                // There are additional parameters for capture mode. Sending them there.
                m_WFXHandleTypeA_Capture = LorbeVelAPI.LorbeVel_Initialize(productName, 25, "");
            }
            else
            {
                throw new System.Exception(String.Format("Failed loading dll:  {0} ", dllName));
            }
            // Returns true whenever no exception was thrown, even if some LorbeVel_Initialize call
            // returned zero.
            return IsInitialized();
        }

        /// <summary>
        /// The non-short-circuit &amp;= makes every open handle get released even after one release
        /// fails, and the result is false if any release failed. Each field is zeroed regardless,
        /// so a second call does nothing.
        /// </summary>
        public bool Disconnect()
        {
            bool returnValue = true;

            // We try to disconnect from every handle...
            if (IntPtr.Zero != m_WFXHandleTypeA_Render_Game)
            {
                returnValue &= LorbeVelAPI.LorbeVel_Uninitialize(m_WFXHandleTypeA_Render_Game);
                m_WFXHandleTypeA_Render_Game = IntPtr.Zero;
            }
            if (IntPtr.Zero != m_WFXHandleTypeA_Render_Chat)
            {
                returnValue &= LorbeVelAPI.LorbeVel_Uninitialize(m_WFXHandleTypeA_Render_Chat);
                m_WFXHandleTypeA_Render_Chat = IntPtr.Zero;
            }
            if (IntPtr.Zero != m_WFXHandleTypeC_NX_Game)
            {
                returnValue &= LorbeVelAPI.LorbeVel_Uninitialize(m_WFXHandleTypeC_NX_Game);
                m_WFXHandleTypeC_NX_Game = IntPtr.Zero;
            }
            if (IntPtr.Zero != m_WFXHandleTypeC_NX_Chat)
            {
                returnValue &= LorbeVelAPI.LorbeVel_Uninitialize(m_WFXHandleTypeC_NX_Chat);
                m_WFXHandleTypeC_NX_Chat = IntPtr.Zero;
            }
            if (IntPtr.Zero != m_WFXHandleTypeA_Capture)
            {
                returnValue &= LorbeVelAPI.LorbeVel_Uninitialize(m_WFXHandleTypeA_Capture);
                m_WFXHandleTypeA_Capture = IntPtr.Zero;
            }
            return returnValue;
        }

        /// <summary>
        /// Both bounds are inclusive and Step is not checked: with range -18..18, 18 passes, 18.01
        /// throws and 0.05 passes. A value outside the bounds throws instead of returning.
        /// </summary>
        private bool OutOfRange(double value, DataRange range)
        {
            bool outOfRange = false;

            if (value > range.Max || value < range.Min)
            {
                outOfRange = true;
                throw new System.Exception(String.Format("Parameter value {0} out of range ({1} - {2}",
                    value, range.Min, range.Max));
            }

            return outOfRange;
        }

        /// <summary>
        /// A plain numeric cast: Default (0) becomes Both, and Game and Chat map to themselves.
        /// Microphone (3) matches no named internal member, so IsLegalEP accepts it only for Both
        /// controls.
        /// </summary>
        private EndPointInternal ToInternalEndpoint(EndPoint endPoint)
        {
            return (EndPointInternal) endPoint;
        }

        /// <summary>
        /// A numeric cast back, where Both (0) becomes Default and Game and Chat map to themselves.
        /// </summary>
        private EndPoint ToExternalEndpoint(EndPointInternal endPoint)
        {
            return (EndPoint) endPoint;
        }

        /// <summary>
        /// Accepts Default, any endpoint for a Both control, and an endpoint equal to the control's
        /// own; anything else throws, e.g. Chat for NxHeadCircumference, which is Game only.
        /// </summary>
        private bool IsLegalEP(EndPoint endPoint, EndPointInternal internalEndPoint)
        {
            // At true represents the idea that the endpoint external endpoint was already
            // internal to begin with, and so the parameters never mismatch
            bool returnValue = true;
            if (EndPoint.Default != endPoint
                && ToInternalEndpoint(endPoint) != internalEndPoint
                && EndPointInternal.Both != internalEndPoint)
            {
                returnValue = false;

                throw new System.Exception(String.Format("EndPoint {0} does not fit internal configuration", endPoint));
            }
            return returnValue;
        }

        /// <summary>
        /// Starts from the registered endpoint and narrows it only for game EQ ids (47 to 137) when
        /// Game or Chat is given explicitly; every other parameter keeps its registered endpoint.
        /// For GameEQBand3Gain, Chat gives Chat, while Default or Microphone leaves it Both.
        /// </summary>
        private EndPointInternal ExtractEndPoint(ref Control control, EndPoint ExternalEndPoint, uint parameter)
        {
            // endpoint in use always starts with the external configuration but if it is Default, and the control is defined
            // to both, then we'll send information to both endpoints.
            EndPointInternal endPoint = control.EndPointInternal;

            // Doing this dirty validation here.. Only equalizer is supported..
            // Also making sure that what was set externally is what is internally possible
            if (IsLegalEP(ExternalEndPoint, endPoint)
                && (parameter >= Parameters.GameEQBand1Gain && parameter <= Parameters.GameEQBand10Gain)
                && ExternalEndPoint != EndPoint.Default)
            {
                if (ExternalEndPoint == EndPoint.Game)
                {
                    endPoint = EndPointInternal.Game;
                }

                if (ExternalEndPoint == EndPoint.Chat)
                {
                    endPoint = EndPointInternal.Chat;
                }
            }

            return endPoint;
        }

        /// <summary>
        /// Looks up the control (an unknown id throws), range-checks the value, resolves the
        /// endpoint, then writes. Capture controls skip the switch and go to the capture handle,
        /// returning false if that handle is zero. For example, GameEQBand3Gain = 4.5 with Default
        /// resolves to Both, so the chat render handle is written first and then the game render
        /// handle.
        /// </summary>
        public bool SetParameter(uint parameter, double value, EndPoint ExternalEndPoint = 0)
        {
            bool returnValue = false;
            Control control = GetControl(parameter);
            if (!OutOfRange(value, control.Range))
            {
                EndPointInternal endPoint = ExtractEndPoint(ref control, ExternalEndPoint, parameter);

                if (control.IsCapture)
                {
                    if (m_WFXHandleTypeA_Capture != IntPtr.Zero)
                    {
                        returnValue = LorbeVelAPI.LorbeVel_SetParameter(m_WFXHandleTypeA_Capture, parameter, value);
                    }
                }
                else
                {
                    switch (endPoint)
                    {
                        case EndPointInternal.Chat:
                            returnValue = SetParameterForChat(control.Type, parameter, value);
                            break;
                        case EndPointInternal.Game:
                            returnValue = SetParameterForGame(control.Type, parameter, value);
                            break;
                        case EndPointInternal.Both:
                            // && short-circuits, so if the chat write fails the game write is not
                            // attempted and false is returned.
                            returnValue = SetParameterForChat(control.Type, parameter, value);
                            returnValue = returnValue && SetParameterForGame(control.Type, parameter, value);
                            break;
                        default:
                            break;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// The type picks the handle: SFX goes to NX game, MFX to game render, and Both to NX then
        /// render, where the result reflects only the second write.
        /// </summary>
        private bool SetParameterForGame(Type type, uint parameter, double value)
        {
            bool returnValue = false;
            if (type == Type.SFX || type == Type.Both)
            {
                returnValue = LorbeVelAPI.LorbeVel_SetParameter(m_WFXHandleTypeC_NX_Game, parameter, value);
            }
            if (type == Type.MFX || type == Type.Both)
            {
                returnValue = LorbeVelAPI.LorbeVel_SetParameter(m_WFXHandleTypeA_Render_Game, parameter, value);
            }
            return returnValue;
        }

        /// <summary>
        /// Uses the same type-to-handle selection as SetParameterForGame, but with the chat
        /// handles.
        /// </summary>
        private bool SetParameterForChat(Type type, uint parameter, double value)
        {
            bool returnValue = false;
            if (type == Type.SFX || type == Type.Both)
            {
                returnValue = LorbeVelAPI.LorbeVel_SetParameter(m_WFXHandleTypeC_NX_Chat, parameter, value);
            }
            if (type == Type.MFX || type == Type.Both)
            {
                returnValue = LorbeVelAPI.LorbeVel_SetParameter(m_WFXHandleTypeA_Render_Chat, parameter, value);
            }
            return returnValue;
        }

        /// <summary>
        /// Decides which side a read comes from. Default takes the control's own endpoint but
        /// throws for a Both control, since it would hold two values. An explicit endpoint must
        /// equal the control's endpoint, or the control must be Both.
        /// </summary>
        private EndPoint ValidateGetterEndPoint(uint parameter, EndPoint externalEndPoint, Control control)
        {
            if (externalEndPoint == EndPoint.Default)
            {
                if (control.EndPointInternal == EndPointInternal.Both)
                {
                    throw new System.Exception("Cannot get parameter from default endpoint when parameter is defined to both endpoints");
                }
                return ToExternalEndpoint(control.EndPointInternal);
            }

            if (ToExternalEndpoint(control.EndPointInternal) != externalEndPoint
                && control.EndPointInternal != EndPointInternal.Both)
            {
                throw new System.Exception(String.Format("Input endpoint {0} does not match internal configuration", externalEndPoint));
            }
            return externalEndPoint;
        }

        /// <summary>
        /// Reads from one handle, chosen by the control's type and the resolved endpoint. A failed
        /// native read returns 0.0, which looks the same as a stored 0.
        /// </summary>
        public double GetParameter(uint parameter, EndPoint externalEndPoint)
        {
            bool succeeded = false;
            double returnValue = 0;
            
            Control control = GetControl(parameter);
            externalEndPoint = ValidateGetterEndPoint(parameter, externalEndPoint, control);

            // Send it to the right endpoint.. Depending on SFX MFX state
            if (control.Type == Type.SFX)
            {
                if (externalEndPoint == EndPoint.Game)
                {
                    succeeded = LorbeVelAPI.LorbeVel_GetParameter(m_WFXHandleTypeC_NX_Game, parameter, out returnValue);
                }
                if (externalEndPoint == EndPoint.Chat)
                {
                    succeeded = LorbeVelAPI.LorbeVel_GetParameter(m_WFXHandleTypeC_NX_Chat, parameter, out returnValue);
                }
            }
            if (control.Type == Type.MFX)
            {
                if (externalEndPoint == EndPoint.Game)
                {
                    succeeded = LorbeVelAPI.LorbeVel_GetParameter(m_WFXHandleTypeA_Render_Game, parameter, out returnValue);
                }
                if (externalEndPoint == EndPoint.Chat)
                {
                    succeeded = LorbeVelAPI.LorbeVel_GetParameter(m_WFXHandleTypeA_Render_Chat, parameter, out returnValue);
                }
            }

            if (!succeeded)
            {
                return 0.0; // reset if failure
            }

            return returnValue;
        }

        /// <summary>
        /// Throws for any id not registered in BuildParameters, so each public parameter call stops
        /// at once on an unknown id.
        /// </summary>
        private Control GetControl(uint parameter)
        {
            Control control;
            if (_paramsDefinition.TryGetValue(parameter, out control))
            {
                return control;
            }
            throw new System.Exception(String.Format("Parameter {0} not supported", parameter));
        }

        /// <summary>
        /// The same lookup against the sub-preset table, throwing for an unregistered id.
        /// </summary>
        private SubTypeInfo GetSubPreset(uint parameter)
        {
            SubTypeInfo subPreset;
            if (_subTypeDefinition.TryGetValue(parameter, out subPreset))
            {
                return subPreset;
            }
            throw new System.Exception(String.Format("Sub Preset {0} not supported", parameter));
        }

        /// <summary>
        /// Returns the stored DataRange instance, not a copy, so changing its Min or Max changes
        /// what SetParameter accepts.
        /// </summary>
        public DataRange GetParameterRangeValue(uint parameter)
        {
            return GetControl(parameter).Range;
        }

        /// <summary>
        /// Sub-presets are on/off switches: 0 and 1 pass, and any other value, even 0.5, throws.
        /// </summary>
        private bool SubtypeValueSupported(double value)
        {
            bool returnValue = true;
            if ((value != 0) && (value != 1))
            {
                returnValue = false;
                throw new System.Exception(String.Format("Parameter value {0} out of range : 0 or 1", value));
            }
            return returnValue;
        }

        /// <summary>
        /// Builds an enable mask and a disable mask of sub-preset bits and sends both in one call
        /// to the handle chosen from the sub-preset's routing. The id is looked up before the value
        /// is checked.
        /// </summary>
        public bool SetSubPreset(uint subPreset, double value = 1)
        {
            bool succeeded = false;
            SubTypeInfo subType = GetSubPreset(subPreset);
            if (SubtypeValueSupported(value))
            {
                int subTypesEnabled = 0;
                int subTypesDisabled = 0;

                // Members of an exclusive group (NX game/movie/music, SHH legacy/1/2, chat boost
                // 1/2/3, and the four chat styles) are selected whatever the value: the chosen bit
                // is enabled and its siblings are disabled. For example, SUBTYPE_NX_MOVIE gives
                // enabled 4 and disabled 8 | 2 = 10.
                switch(subPreset)
                {
                    //
                    // GAME
                    //
                    case SubPresets.SUBTYPE_NX_GAME:
                        subTypesEnabled = PresetType(SubPresets.SUBTYPE_NX_GAME);
                        subTypesDisabled = PresetType(SubPresets.SUBTYPE_NX_MOVIE) | PresetType(SubPresets.SUBTYPE_NX_MUSIC);
                        break;
                    case SubPresets.SUBTYPE_NX_MUSIC:
                        subTypesEnabled = PresetType(SubPresets.SUBTYPE_NX_MUSIC);
                        subTypesDisabled = PresetType(SubPresets.SUBTYPE_NX_GAME) | PresetType(SubPresets.SUBTYPE_NX_MOVIE);
                        break;
                    case SubPresets.SUBTYPE_NX_MOVIE:
                        subTypesEnabled = PresetType(SubPresets.SUBTYPE_NX_MOVIE);
                        subTypesDisabled = PresetType(SubPresets.SUBTYPE_NX_MUSIC) | PresetType(SubPresets.SUBTYPE_NX_GAME);
                        break;
                    // On/off ids use the value: 1 puts their single bit in the enable mask and 0
                    // puts it in the disable mask. NX_ON_OFF is id 0, so its bit is 1.
                    case SubPresets.SUBTYPE_NX_ON_OFF:
                        if (value == 1)
                        {
                            subTypesEnabled = PresetType(SubPresets.SUBTYPE_NX_ON_OFF);
                            subTypesDisabled = 0;
                        }
                        else
                        {
                            subTypesEnabled = 0;
                            subTypesDisabled = PresetType(SubPresets.SUBTYPE_NX_ON_OFF);
                        }
                        break;
                    case SubPresets.SUBTYPE_SHH_ON_OFF:
                        if (value == 1)
                        {
                            subTypesEnabled = PresetType(SubPresets.SUBTYPE_SHH_ON_OFF);
                            subTypesDisabled = 0;
                        }
                        else
                        {
                            subTypesEnabled = 0;
                            subTypesDisabled = PresetType(SubPresets.SUBTYPE_SHH_ON_OFF);
                        }
                        break;
                    case SubPresets.SUBTYPE_SHH_LEGACY:
                        subTypesEnabled = PresetType(SubPresets.SUBTYPE_SHH_LEGACY);
                        subTypesDisabled = PresetType(SubPresets.SUBTYPE_SHH_1) | PresetType(SubPresets.SUBTYPE_SHH_2);
                        break;
                    case SubPresets.SUBTYPE_SHH_1:
                        subTypesEnabled = PresetType(SubPresets.SUBTYPE_SHH_1);
                        subTypesDisabled = PresetType(SubPresets.SUBTYPE_SHH_LEGACY) | PresetType(SubPresets.SUBTYPE_SHH_2);
                        break;
                    case SubPresets.SUBTYPE_SHH_2:
                        subTypesEnabled = PresetType(SubPresets.SUBTYPE_SHH_2);
                        subTypesDisabled = PresetType(SubPresets.SUBTYPE_SHH_1) | PresetType(SubPresets.SUBTYPE_SHH_LEGACY);
                        break;

                    //
                    // CHAT
                    //
                    case SubPresets.SUBTYPE_CHAT_BOOST_1:
                        subTypesEnabled = PresetType(SubPresets.SUBTYPE_CHAT_BOOST_1);
                        subTypesDisabled = PresetType(SubPresets.SUBTYPE_CHAT_BOOST_2) | PresetType(SubPresets.SUBTYPE_CHAT_BOOST_3);
                        break;
                    case SubPresets.SUBTYPE_CHAT_BOOST_2:
                        subTypesEnabled = PresetType(SubPresets.SUBTYPE_CHAT_BOOST_2);
                        subTypesDisabled = PresetType(SubPresets.SUBTYPE_CHAT_BOOST_1) | PresetType(SubPresets.SUBTYPE_CHAT_BOOST_3);
                        break;
                    case SubPresets.SUBTYPE_CHAT_BOOST_3:
                        subTypesEnabled = PresetType(SubPresets.SUBTYPE_CHAT_BOOST_3);
                        subTypesDisabled = PresetType(SubPresets.SUBTYPE_CHAT_BOOST_1) | PresetType(SubPresets.SUBTYPE_CHAT_BOOST_2);
                        break;
                    // In this four-way group, SUBTYPE_CHAT_SIGNATURE_SOUND (13) enables 8192 and
                    // disables 16384 | 32768 | 65536 = 114688.
                    case SubPresets.SUBTYPE_CHAT_SIGNATURE_SOUND:
                        subTypesEnabled = PresetType(SubPresets.SUBTYPE_CHAT_SIGNATURE_SOUND);
                        subTypesDisabled = PresetType(SubPresets.SUBTYPE_CHAT_CLARITY) | PresetType(SubPresets.SUBTYPE_CHAT_LOUD) | PresetType(SubPresets.SUBTYPE_CHAT_QUIET);
                        break;
                    case SubPresets.SUBTYPE_CHAT_CLARITY:
                        subTypesEnabled = PresetType(SubPresets.SUBTYPE_CHAT_CLARITY);
                        subTypesDisabled = PresetType(SubPresets.SUBTYPE_CHAT_SIGNATURE_SOUND) | PresetType(SubPresets.SUBTYPE_CHAT_LOUD) | PresetType(SubPresets.SUBTYPE_CHAT_QUIET);
                        break;
                    case SubPresets.SUBTYPE_CHAT_LOUD:
                        subTypesEnabled = PresetType(SubPresets.SUBTYPE_CHAT_LOUD);
                        subTypesDisabled = PresetType(SubPresets.SUBTYPE_CHAT_SIGNATURE_SOUND) | PresetType(SubPresets.SUBTYPE_CHAT_CLARITY) | PresetType(SubPresets.SUBTYPE_CHAT_QUIET);
                        break;
                    case SubPresets.SUBTYPE_CHAT_QUIET:
                        subTypesEnabled = PresetType(SubPresets.SUBTYPE_CHAT_QUIET);
                        subTypesDisabled = PresetType(SubPresets.SUBTYPE_CHAT_SIGNATURE_SOUND) | PresetType(SubPresets.SUBTYPE_CHAT_CLARITY) | PresetType(SubPresets.SUBTYPE_CHAT_LOUD);
                        break;
                    case SubPresets.SUBTYPE_CHAT_BOOST_ON_OFF:
                        if (value == 1)
                        {
                            subTypesEnabled = PresetType(SubPresets.SUBTYPE_CHAT_BOOST_ON_OFF);
                            subTypesDisabled = 0;
                        }
                        else
                        {
                            subTypesEnabled = 0;
                            subTypesDisabled = PresetType(SubPresets.SUBTYPE_CHAT_BOOST_ON_OFF);
                        }
                        break;
                    case SubPresets.SUBTYPE_NX_MFX:
                        {
                            if (value == 1)
                            {
                                subTypesEnabled = PresetType(SubPresets.SUBTYPE_NX_MFX);
                                subTypesDisabled = 0;
                            }
                            else
                            {
                                subTypesEnabled = 0;
                                subTypesDisabled = PresetType(SubPresets.SUBTYPE_NX_MFX);
                            }
                        }
                    break;
                }

                // Both masks stay zero only for a registered id with no case above; then nothing
                // is sent and false is returned.
                if (subTypesEnabled != 0 || subTypesDisabled != 0)
                {
                    succeeded = SetSubtype((uint)subTypesEnabled, (uint)subTypesDisabled, subType);
                }
                
            }
            return succeeded;
        }

        /// <summary>
        /// Chooses one handle from the capture flag, type and endpoint. With the registrations in
        /// BuildSubTypes, NX and SHH ids map to the NX game handle, SUBTYPE_NX_MFX to the game
        /// render handle, and chat ids to the chat render handle. A Both type or endpoint matches
        /// no branch and yields zero.
        /// </summary>
        private IntPtr GetConnectionForSubPreset(SubTypeInfo subType)
        {
            IntPtr connection = IntPtr.Zero;
            if (subType.IsCapture)
            {
                connection = m_WFXHandleTypeA_Capture;
            }
            else
            {
                if (subType.Type == Type.SFX)
                {
                    if (subType.EndPointInternal == EndPointInternal.Game)
                    {
                        connection = m_WFXHandleTypeC_NX_Game;
                    }
                    if (subType.EndPointInternal == EndPointInternal.Chat)
                    {
                        connection = m_WFXHandleTypeC_NX_Chat;
                    }
                }
                if (subType.Type == Type.MFX)
                {
                    if (subType.EndPointInternal == EndPointInternal.Game)
                    {
                        connection = m_WFXHandleTypeA_Render_Game;
                    }
                    if (subType.EndPointInternal == EndPointInternal.Chat)
                    {
                        connection = m_WFXHandleTypeA_Render_Chat;
                    }
                }
            }

            return connection;
        }

        /// <summary>
        /// A zero handle returns false without a native call. The enable and disable masks go out
        /// together, so siblings are cleared in the same call that selects the new member, and the
        /// two -1 arguments are passed through unchanged.
        /// </summary>
        private bool SetSubtype(uint nSubTypeToBeEnabled, uint nSubTypeToBeDisabled, SubTypeInfo subType)
        {
            bool returnValue = false;

            IntPtr connection = GetConnectionForSubPreset(subType);
            if (connection != IntPtr.Zero)
            {
                uint nOptions = 0;
                nOptions |= nSubTypeToBeEnabled;
                returnValue = LorbeVelAPI.LorbeVel_Preset_SetTypeEx(connection, -1, -1, nOptions, nSubTypeToBeDisabled);
            }
            return returnValue;
        }

        /// <summary>
        /// Returns the single eagerly created instance, so all callers share its handles and
        /// tables.
        /// </summary>
        public static WavesAPI GetInstance()
        {
            return _instance;
        }
    }


}
