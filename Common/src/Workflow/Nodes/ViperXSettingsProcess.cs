/*
 * Applies one setting to the device, reads its settings, or switches its mode, depending on the
 * Setting value given to the constructor. OnAttemptStarted builds the matching diagnostic command
 * and writes it, and for most settings also reads a reply. Failures go to OnTryAgain; success
 * reports progress 1 and calls OnFinished. A settings reply is unpacked by byte position into the
 * ViperXInfoMessage that OnCreateNodeMessage creates. ViperMode writes nothing right away: it
 * subscribes to workflow and device-connection events and sends its command from those handlers
 * later.
 */
using System;
using Common.DTO;
using Common.Workflow.Messages;
using EliteUSB;

namespace Common.Workflow.Nodes
{
    /// <summary>
    /// Inherits retry, progress and error reporting from DeviceTolerantMessagingNode; this class
    /// only decides which command to send and how to read the reply.
    /// </summary>
    public class ViperXSettingsProcess : DeviceTolerantMessagingNode
    {
        /// <summary>
        /// Null until OnCreateNodeMessage runs; the parsing code checks for null before filling it.
        /// </summary>
        private ViperXInfoMessage viperXInfoMsg;
        /// <summary>
        /// The value sent with the command, truncated from the constructor's int.
        /// </summary>
        private byte parameter;
        private bool isReadAllSetting;
        private bool isPareToConsole;
        private ViperXSettingsInfo.Setting setting;        
        private ushort accruedResetWaitTime;
        private const ushort RESET_WAIT_INTERVAL_SECONDS = 1;
        /// <summary>
        /// The same device handed to the base constructor; the GetDeviceSettings case reads its
        /// command addresses from here instead of from Device.
        /// </summary>
        private CommonDevice cDevice = null;
        
        private bool isStep1Successfull = false;
        private bool isStep2Successfull = false;

        /// <summary>
        /// The int parameter is cast to byte, so values above 255 wrap around: for example, 300
        /// becomes 44 (300 − 256).
        /// </summary>
        public ViperXSettingsProcess(CommonDevice _device, WorkflowTolerance tolerance,
            ViperXSettingsInfo.Setting _setting, int _parameter, bool _isReadAllSetting, bool _isPareToConsole)
            : base(_device, tolerance)
        {
            setting = _setting;

            parameter = (byte)_parameter;
            
            isReadAllSetting = _isReadAllSetting;

            isPareToConsole = _isPareToConsole;
            
            cDevice = _device;

            accruedResetWaitTime = 0;            
        }

        /// <summary>
        /// The message is kept in a field so that reply parsing can fill the same instance the
        /// workflow reports.
        /// </summary>
        protected override WorkflowMessage OnCreateNodeMessage()
        {
            viperXInfoMsg = new ViperXInfoMessage();
            return viperXInfoMsg;
        }

        protected override void OnAttemptStarted()
        {
            Byte[] buffer = null;            
            // Half progress is reported before any command is sent; the only other progress value
            // this method reports is 1 at the end.
            OnProgress(0.5f);
            
            switch (setting)
            {
                // The six volume settings differ only in the channel id sent. The helper calls
                // OnTryAgain itself when its write or read fails, and this case then calls
                // OnTryAgain again with a message naming the setting.
                case ViperXSettingsInfo.Setting.GameChatMix:                    
                    if (!WriteThenReadVolumeCommand(DiagHelper.DiagexVolumeSubCommandChannelId.APPA_DIAG_SUBCMD_GAME_CHAT_MIX, parameter))
                    {
                        OnTryAgain(new Exception("Chat volume Level Failed"));
                        return;
                    }
                    break;


                case ViperXSettingsInfo.Setting.MicMonitorVolume:                    
                    if (!WriteThenReadVolumeCommand(DiagHelper.DiagexVolumeSubCommandChannelId.APPA_DIAG_SUBCMD_MIC_MONITOR, parameter))
                    {
                        OnTryAgain(new Exception("Mic Monitor Level Failed"));
                        return;
                    }
                    break;


                case ViperXSettingsInfo.Setting.VoicePromptVolume:                    
                    if (!WriteThenReadVolumeCommand(DiagHelper.DiagexVolumeSubCommandChannelId.APPA_DIAG_SUBCMD_VOICE_PROMPT_VOLUME, parameter))
                    {
                        OnTryAgain(new Exception("Voice Prompt Level Failed"));
                        return;
                    }
                    break;

                case ViperXSettingsInfo.Setting.TonesVolume:                   
                    if (!WriteThenReadVolumeCommand(DiagHelper.DiagexVolumeSubCommandChannelId.APPA_DIAG_SUBCMD_TONES_VOLUME, parameter))
                    {
                        OnTryAgain(new Exception("Tone Level Failed"));
                        return;
                    }
                    break;


                case ViperXSettingsInfo.Setting.StreamOutGame:                    
                    if (!WriteThenReadVolumeCommand(DiagHelper.DiagexVolumeSubCommandChannelId.APPA_DIAG_SUBCMD_STREAM_MIXED_VOLUME, parameter))
                    {
                        OnTryAgain(new Exception("Stream Out Game Level Failed"));
                        return;
                    }
                    break;

                case ViperXSettingsInfo.Setting.StreamOutMic:                    
                    if (!WriteThenReadVolumeCommand(DiagHelper.DiagexVolumeSubCommandChannelId.APPA_DIAG_SUBCMD_STREAM_MIC_VOLUME, parameter))
                    {
                        OnTryAgain(new Exception("Stream Out Mic Level Failed"));
                        return;
                    }
                    break;

                // Preset and effect settings build their command first and then go through
                // WriteThenRead. A null command returns false there without OnTryAgain, so in that
                // case this setting-specific OnTryAgain is the only one raised.
                case ViperXSettingsInfo.Setting.GamePreset:                
                    buffer = DiagHelper.DiagexChangePreset(DiagHelper.DiagexPresetPath.DIAGEX_PRESET_SUBCMD_GAME, parameter, (byte)Device.PropertyContainer.CommandDestination,
                        (byte)Device.PropertyContainer.CommandSource);

                    if (!WriteThenRead(buffer))
                    {
                        OnTryAgain(new Exception("Game Preset Level Failed"));
                        return;
                    }
                    break;

                case ViperXSettingsInfo.Setting.StreamPreset:
                    buffer = DiagHelper.DiagexChangePreset(DiagHelper.DiagexPresetPath.DIAGEX_PRESET_SUBCMD_STREAM, parameter, (byte)Device.PropertyContainer.CommandDestination,
                        (byte)Device.PropertyContainer.CommandSource);

                    if (!WriteThenRead(buffer))
                    {
                        OnTryAgain(new Exception("Stream Preset Level Failed"));
                        return;
                    }
                    break;

                // The three effect settings share one builder and differ only in the effect
                // sub-command.
                case ViperXSettingsInfo.Setting.SuperHumanHearing:
                    buffer = DiagHelper.DiagexSetEffects(DiagHelper.DiagexSetEffectsSubCommand.APPA_DIAG_EFFECT_SHH, parameter,
                        (byte)Device.PropertyContainer.CommandDestination, (byte)Device.PropertyContainer.CommandSource);

                    if (!WriteThenRead(buffer))
                    {
                        OnTryAgain(new Exception("Super Human Hearing Level Failed"));
                        return;
                    }
                    break;

                case ViperXSettingsInfo.Setting.ChatBoost:
                    buffer = DiagHelper.DiagexSetEffects(DiagHelper.DiagexSetEffectsSubCommand.APPA_DIAG_EFFECT_CHAT_BOOST, parameter,
                        (byte)Device.PropertyContainer.CommandDestination, (byte)Device.PropertyContainer.CommandSource);

                    if (!WriteThenRead(buffer))
                    {
                        OnTryAgain(new Exception("Chat Boost Level Failed"));
                        return;
                    }
                    break;

                case ViperXSettingsInfo.Setting.NoiseGate:
                    buffer = DiagHelper.DiagexSetEffects(DiagHelper.DiagexSetEffectsSubCommand.APPA_DIAG_EFFECT_NOISE_GATE, parameter,
                        (byte)Device.PropertyContainer.CommandDestination, (byte)Device.PropertyContainer.CommandSource);

                    if (!WriteThenRead(buffer))
                    {
                        OnTryAgain(new Exception("Noise Gate Level Failed"));
                        return;
                    }
                    break;

                // Nothing is written in this attempt. The two handlers are subscribed and the
                // switch falls through to progress 1 and OnFinished, so this node reports finished
                // before the mode command is sent.
                case ViperXSettingsInfo.Setting.ViperMode:
                    Common.Workflow.WorkflowManager.DefaultManager.WorkflowChanged += DefaultManager_WorkflowChanged;
                    EliteUSB.DeviceManager.DefaultManager.DeviceConnectionChanged += DefaultManager_DeviceConnectionChanged;                    
                    break;

                case ViperXSettingsInfo.Setting.GetDeviceSettings:
                    // A one-byte application command; the parsing in WriteThenRead treats a reply
                    // whose byte 4 equals this same value as a settings reply.
                    byte[] cmd = new byte[1];
                    cmd[0] = 0x20;
                    buffer = DiagHelper.DiagexAppSpecificCommand(cmd, cDevice.PropertyContainer.CommandDestination, cDevice.PropertyContainer.CommandSource);
                    if (!WriteThenRead(buffer))
                    {
                        OnTryAgain(new Exception("Get Device Settings Failed"));
                        return;
                    }
                    break;

                // An unknown setting errors without a retry and without reaching the final
                // progress and OnFinished.
                default:
                    OnErrored(new Exception("Incorrect Viper Setting"));
                    return;
            }
            OnProgress(1.0f);
            OnFinished();
        }

        /// <summary>
        /// Acts on the first workflow Finished event it receives and ignores other event types,
        /// which keeps it subscribed. The handler is removed right away, while the mode command is
        /// written on a continuation 200 ms later. A write failure inside that continuation goes to
        /// OnTryAgain twice: once in WriteByte and once here.
        /// </summary>
        protected void DefaultManager_WorkflowChanged(object sender, WorkFlowEventArgs e)
        {
            switch (e.EventType)
            {
                case WorkflowEventType.Finished:
                    System.Threading.Tasks.Task.Delay(200).ContinueWith(t =>
                    {
                        byte[] buffer = DiagHelper.DiagexViperModeCommand(this.parameter,
                            (byte)Device.PropertyContainer.CommandDestination, (byte)Device.PropertyContainer.CommandSource);

                        if (!WriteByte(buffer))
                        {
                            OnTryAgain(new Exception("Change Viper Mode Failed"));
                            return;
                        }
                    });
                    Common.Workflow.WorkflowManager.DefaultManager.WorkflowChanged -= DefaultManager_WorkflowChanged;
                    break;
            }
        }

        /// <summary>
        /// Write-only: no reply is read, and a failed write calls OnTryAgain before returning
        /// false.
        /// </summary>
        private bool WriteByte(Byte[] command)
        {
            if (!Device.WriteBytes(command))
            {
                OnTryAgain(new Exception("Command Write Failed"));
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Success requires only that the write succeeds and that the reply is non-null; the
        /// reply's contents are neither checked nor parsed.
        /// </summary>
        private bool WriteThenReadVolumeCommand(DiagHelper.DiagexVolumeSubCommandChannelId cmd, byte parameter)
        {
            
            Byte[] buffer = null;
            Byte[] bufferRead = null;

            buffer = DiagHelper.DiagexVolumeCommand(cmd, parameter, (byte)Device.PropertyContainer.CommandDestination, 
                (byte)Device.PropertyContainer.CommandSource);

            if (!Device.WriteBytes(buffer))
            {
                OnTryAgain(new Exception("Command Write Failed"));
                return false;
            }
            
            bufferRead = Device.ReadBytes(0);

            if (bufferRead == null)
            {
                OnTryAgain(new Exception("Command Read Failed"));
                return false;
            }
                        
            return true;
        }

        /// <summary>
        /// Returns false for a null command without raising OnTryAgain. A null reply still counts
        /// as success when the device's property container is ViperX or ViperXPC; for any other
        /// device a null reply is a failure.
        /// </summary>
        private bool WriteThenRead(Byte[] command)
        {
            Byte[] readBuffer = null;

            if (command == null)
            {                
                return false;
            }

            if (!Device.WriteBytes(command))
            {
                OnTryAgain(new Exception("Command Write Failed"));
                return false;
            }

            readBuffer = Device.ReadBytes(0);
            if (readBuffer == null)
            {
                if ((this.Device.PropertyContainer is Common.ApiDevices.TwoPointFive.ViperX) || (this.Device.PropertyContainer is Common.ApiDevices.TwoPointFive.ViperXPC))
                {
                    return true;
                }
                else
                {
                    OnTryAgain(new Exception("Command Read Failed"));
                    return false;
                }
            }

            // The settings reply is decoded by fixed positions: byte 5 goes to MicMonitorVolume
            // and so on up to byte 29 for Mode, so the reply must be at least 30 bytes long. A
            // reply with any other byte 4 only clears ShouldRefresh and leaves the earlier field
            // values in place.
            if (viperXInfoMsg != null)
            {
                if (readBuffer[4] == 0x20)
                {
                    viperXInfoMsg.MicMonitorVolume = readBuffer[5];
                    viperXInfoMsg.TonesVolume = readBuffer[6];
                    viperXInfoMsg.GamePreset = readBuffer[7];
                    viperXInfoMsg.SuperHumanHearing = readBuffer[8];
                    viperXInfoMsg.GameChatMix = readBuffer[13];
                    viperXInfoMsg.VoicePromptVolume = readBuffer[15];
                    viperXInfoMsg.ChatBoost = readBuffer[20];
                    viperXInfoMsg.NoiseGate = readBuffer[23];
                    viperXInfoMsg.StreamPreset = readBuffer[25];
                    viperXInfoMsg.StreamOutGame = readBuffer[26];
                    viperXInfoMsg.StreamOutMic = readBuffer[27];
                    viperXInfoMsg.Mode = readBuffer[29];
                    viperXInfoMsg.ShouldRefresh = true;
                }
                else
                {
                    viperXInfoMsg.ShouldRefresh = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Same parsing as WriteThenRead, but without a write first. A null reply returns false
        /// without calling OnTryAgain, and no device-type exception applies.
        /// </summary>
        private bool Read()
        {           
            Byte[] readBuffer = null;

            readBuffer = Device.ReadBytes(0);
            if (readBuffer == null)
            {
                return false;
            }

            if (viperXInfoMsg != null)
            {
                if (readBuffer[4] == 0x20)
                {
                    viperXInfoMsg.MicMonitorVolume = readBuffer[5];
                    viperXInfoMsg.TonesVolume = readBuffer[6];
                    viperXInfoMsg.GamePreset = readBuffer[7];
                    viperXInfoMsg.SuperHumanHearing = readBuffer[8];
                    viperXInfoMsg.GameChatMix = readBuffer[13];
                    viperXInfoMsg.VoicePromptVolume = readBuffer[15];
                    viperXInfoMsg.ChatBoost = readBuffer[20];
                    viperXInfoMsg.NoiseGate = readBuffer[23];
                    viperXInfoMsg.StreamPreset = readBuffer[25];
                    viperXInfoMsg.StreamOutGame = readBuffer[26];
                    viperXInfoMsg.StreamOutMic = readBuffer[27];
                    viperXInfoMsg.Mode = readBuffer[29];
                    viperXInfoMsg.ShouldRefresh = true;
                }
                else
                {
                    viperXInfoMsg.ShouldRefresh = false;
                }
            }
            return true;
        }

        protected override void OnCancel()
        {
        }

        protected override Exception OnValidateStart()
        {
            // Blocks every setting, including reads, while the device reports bootloader mode.
            if (this.Device.PropertyContainer.IsBootloader)
            {
                return new Exception("Cannot programm eeprom in bootloader mode");
            }
            return null;
        }

        /// <summary>
        /// Leaves 0 as 0 and maps any other value x to 4 − x in byte arithmetic: 1 gives 3, 3 gives
        /// 1 and 4 gives 0. A value of 5 wraps to 255.
        /// </summary>
        private byte MicMonitorToDevice(byte _parameter) //UI -> Device
        {
            if (_parameter == 0) return 0x00;
            else
                return (byte)((byte)0x04 - _parameter);
        }

        /// <summary>
        /// Same formula as MicMonitorToDevice, so for inputs 0 to 4 converting one way and then the
        /// other returns the original value.
        /// </summary>
        private byte MicmonitorFromDevice(byte _micValueFromDevice) //Device -> UI
        {
            if (_micValueFromDevice == 0) return 0x00;
            else
                return (byte)((byte)0x04 - _micValueFromDevice);
        }

        /// <summary>
        /// Only Add events count. The handler unsubscribes on the first added device whatever its
        /// type, so the fixed write below happens at most once per subscription.
        /// </summary>
        protected void DefaultManager_DeviceConnectionChanged(object sender, DeviceChangedEventArgs args)
        {
            if (args.Action == DeviceChangedAction.Add)
            {
                CommonDevice newDevice = args.Device as CommonDevice;
                EliteUSB.DeviceManager.DefaultManager.DeviceConnectionChanged -= DefaultManager_DeviceConnectionChanged;
                
                if (newDevice.PropertyContainer is Common.ApiDevices.TwoPointFive.ViperXPC)
                {
                    // A fixed 64-byte command, written exactly as is rather than built by a
                    // DiagHelper method.
                    byte[] bufferVol = { 0x00, 0xD6, 0x9D, 0x6A, 0xF0, 0x92, 0xAF, 0x13, 0x21, 0x48, 0x4A, 0x35, 0x65, 0x1A, 0x57, 0xE6, 0x8E, 0x0B, 0x1B, 0xEA, 0x72, 0x3C, 0x9F,
                        0x7C, 0xFB, 0xB2, 0x4A, 0x2D, 0xE6, 0xB1, 0x03, 0x93, 0xC0, 0x1C, 0x10, 0x1C, 0x69, 0x57, 0xD5, 0xC3, 0xC2, 0x5F, 0x20, 0x17, 0x77, 0xC6, 0xD7, 0x18, 0x37, 0x2A,
                        0x11, 0xD5, 0x0F, 0xD1, 0x7D, 0x8B, 0x6E, 0xAE, 0x21, 0xB5, 0xE0, 0x80, 0xBE, 0xE1 };
                    args.Device.WriteBytes(bufferVol);
                    // The reply is read and thrown away; neither this read nor the write above is
                    // checked for failure.
                    args.Device.ReadBytes(0);
                }
            }
        }
    }
}
