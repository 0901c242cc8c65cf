using System;
using System.Threading;


namespace Common.Workflow.Nodes
{
	/// <summary>
	/// Selects a surround mode, on firmware with Api 2 or later, and then a sound preset, both as
	/// raw packets written to the device.
	/// </summary>
	public class ChangePresetProcess : DeviceTolerantMessagingNode
	{
		protected byte ModeIndex { get; set; }
		protected byte PresetIndex { get; set; }
		protected bool IsGameMode { get; set; }

		public ChangePresetProcess(CommonDevice device, int modeIndex, int presetIndex, bool isGameMode, WorkflowTolerance tolerance)
			: base(device, tolerance)
		{
			IsGameMode = isGameMode;

            // Convert.ToByte throws OverflowException for indexes outside 0 to 255, so bad indexes
            // fail in the constructor rather than on the device.
            ModeIndex = Convert.ToByte(modeIndex);
            PresetIndex = Convert.ToByte(presetIndex);
		}

		protected override void OnAttemptStarted()
		{
			// Wait for the device to finish booting
			OnWaitForDevice(Device.PropertyContainer.EstimatedBootTimeMillis);

			// Change the SC Mode, Call DIAGEX only when firmware support
			if (Device.PropertyContainer.Api >= 2)
			{
				byte[] changeSCModePacket = DiagHelper.DiagexChangeSCModePacket(ModeIndex,
					Device.PropertyContainer.CommandDestination,
					Device.PropertyContainer.CommandSource);

				// A failed surround-mode write or empty read asks for a retry and ends this
				// attempt before the preset packet is sent.
				if (!Device.WriteBytes(changeSCModePacket))
				{
					OnTryAgain(new Exception("Change preset failed - write change surround mode packet"));
					return;
				}
				else
				{
					byte[] changeSCModeResultBytes = Device.ReadBytes();
					if (changeSCModeResultBytes == null)
					{
						OnTryAgain(new Exception("Change preset failed - read change surround mode packet result"));
						return;
					}
                    else
                    {
                        OnProgress((float)0.5);
                        // Pause between the surround-mode reply and the preset packet.
                        Thread.Sleep(300);
                    }
				}
			}

			// Change the Preset
			byte[] changePresetPacket = DiagHelper.ChangePresetPacket(PresetIndex, IsGameMode);

			// Only the write is checked for the preset; no reply is read back.
			if (Device.WriteBytes(changePresetPacket))
			{
                OnProgress(1);
                OnFinished();
			}
			else
			{
				OnTryAgain(new Exception("Change preset failed - write change preset packet"));
			}
		}

		#region Pre-Start Checks

		protected override Exception OnValidateStart()
		{
			return null;
		}

		#endregion

		#region Cancel Methods

		protected override void OnCancel()
		{
		}

		#endregion
	}
}
