/*
 * Writes firmware images to a device's external flash over its byte command channel, as one
 * workflow node that calls OnTryAgain and stops on any failed write or response. Context copying
 * and validation decide beforehand whether to skip, to program a full image plus an optional
 * second image, to program per-sector images, or only to change the TIN lockout. Each attempt then
 * picks a routine by the device's property container type. Two of the routines read line-based
 * text records and send them with a chip-specific packet. The generic routine erases the flash,
 * streams raw decrypted bytes in fixed 32-byte packets, then optionally signs the flash and sets
 * the lockout. Progress is reported as a fraction from 0 to 1.
 */
using Common.ApiDevices.TwoPointFive;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;

namespace Common.Workflow.Nodes
{
	public class ExternalFlashUpdateProcess : DeviceTolerantMessagingNode
	{

		/// <summary>
		/// Payload bytes per generic write packet; images are sent in chunks of this size, and a
		/// final partial chunk is padded up to it.
		/// </summary>
		private const byte FLASH_WRITE_DATA_SIZE = 32;

		//Sequence types for ZB25 writes packets.
		private const byte EXT_FLASH_FIRST_PACKET = 0x01;
		/// <summary>
		/// The ZB25 routine starts with FIRST and switches to MIDDLE after each sent packet. It
		/// uses LAST for the packet that reaches the end of the data, so a one-packet image goes
		/// out as LAST.
		/// </summary>
		private const byte EXT_FLASH_MIDDLE_PACKET = 0x02;
		private const byte EXT_FLASH_LAST_PACKET = 0x03;

		/// <summary>
		/// Sector list for per-sector programming; when null, the node programs the whole external
		/// flash from externalFlashEncrypted instead. Its order must match sectorFlash, which is
		/// paired with it by index.
		/// </summary>
		protected IEnumerable<CommonDeviceSector> sectors;
		protected IEnumerable<byte[]> sectorFlash;
		protected bool usesCommonEncryption;
		protected bool appSignsFlash;
		/// <summary>
		/// Full external flash image, set by the first constructor or from the first asset file in
		/// OnCopyContext; it is also the only data input of the ZB25 and SST25 routines.
		/// </summary>
		private byte[] externalFlashEncrypted = null;
		/// <summary>
		/// Second image, taken from the second asset file only when the server has TIN enabled and
		/// the device does not. It is programmed from the start of the device's first
		/// SecondFlashSectors entry.
		/// </summary>
		private byte[] secondFlashEncrypted = null;
		/// <summary>
		/// Set when there is nothing to program; the attempt then reports full progress and
		/// finishes without contacting the device.
		/// </summary>
		private bool shouldSkip = false;
		/// <summary>
		/// Set when the device has TIN enabled but the server does not; the generic routine then
		/// writes the lockout value 1 in its signing step.
		/// </summary>
		private bool shouldRemoveTIN = false;
		/// <summary>
		/// Holds the node title while SecondTitle is shown, so the next attempt can restore it.
		/// </summary>
		private string saveTitleString = null;

		/// <summary>
		/// Whole-image form: sectors stays null, so full-flash programming is used, and the image
		/// is always decrypted before writing.
		/// </summary>
		public ExternalFlashUpdateProcess(CommonDevice _device, byte[] _externalFlashEncrypted, bool _appSignsFlash, WorkflowTolerance tolerance)
			: base(_device, tolerance)
		{
			externalFlashEncrypted = _externalFlashEncrypted;
			usesCommonEncryption = true;
			appSignsFlash = _appSignsFlash;
		}

		/// <summary>
		/// Per-sector form: _sectorFlash must hold one image per sector in the same order, or
		/// validation turns the node into a skip.
		/// </summary>
		public ExternalFlashUpdateProcess(CommonDevice _device, IEnumerable<CommonDeviceSector> _sectorsToProgram, IEnumerable<byte[]> _sectorFlash, bool _usesCommonEncryption, bool _appSignsFlash, WorkflowTolerance tolerance)
			: base(_device, tolerance)
		{
			sectors = _sectorsToProgram;
			usesCommonEncryption = _usesCommonEncryption;
			sectorFlash = _sectorFlash;
			appSignsFlash = _appSignsFlash;
		}

		/// <summary>
		/// Restores the title first, since a failed attempt may have left SecondTitle showing. The
		/// skip check runs before the chip checks, and a device matching neither chip list uses the
		/// generic routine.
		/// </summary>
		protected override void OnAttemptStarted()
		{
			if (saveTitleString != null)
			{
				Title = saveTitleString;
			}
			if (this.shouldSkip)
			{
				OnProgress(1.0f);
				OnFinished();
			}
			else if (DoesDeviceUseZB25())
			{
				ProgramExtFlashZB25();
			}
			else if (DoesDeviceUseSST25())
			{
				ProgramExtFlashSST25();
			}
			else
			{
				ProgramExtFlash();
			}
		}

		/// <summary>
		/// Returns an exception to refuse the start, or null to allow it. As a side effect it sets
		/// shouldSkip when sector images are missing or their count differs from the sector count,
		/// e.g. 3 sectors with 2 images.
		/// </summary>
		protected override Exception OnValidateStart()
		{
			if (Device.PropertyContainer.IsBootloader) //Cannot program ext flash in bootloader
			{
				return new Exception("Cannot program ext flash in bootloader mode");
			}
			
			//If we are removing the TIN file, no need for further testing.
			if (shouldRemoveTIN)
			{
				return null;
			}

			//Now validate that the flash needed for programming exists.
			if (shouldSkip)
			{
				return null;
			}
			if (sectors == null)
			{
				// In whole-image mode there must be at least one image to write.
				if (externalFlashEncrypted == null && secondFlashEncrypted == null && !shouldSkip)
				{
					return new Exception("Full sector programming requires an encrypted external flash byte array.");
				}
			}
			else
			{
				// On a full device update that does not use the sector programming, let's see if we should skip instead
				if (sectorFlash == null || sectorFlash.Count() != sectors.Count())
				{
					shouldSkip = true;
					return null;
				}
			}
			return null;
		}

		/// <summary>
		/// Pulls images from the workflow's asset source after the base copy. In whole-image mode
		/// the first file becomes the main image. A second file is either used or turned into a TIN
		/// removal by comparing server and device TIN state, and it is ignored when both states
		/// agree. In sector mode the asset files replace sectorFlash wholesale.
		/// </summary>
		protected override void OnCopyContext(WorkflowContext context)
		{
			base.OnCopyContext(context);
			// A context that skips backup skips this node too, before any asset is read.
			if (context.SkipBackupProcess)
			{
				shouldSkip = true;
				return;
			}
			IWorkflowAssetSource assetSource = context.GetAssetSourceByKey(AssetSourceKey);
			if (assetSource != null)
			{
				if (assetSource.ExternalFlashFiles != null && assetSource.ExternalFlashFiles.Count() > 0)
				{
					if (sectors == null)
					{
						externalFlashEncrypted = assetSource.ExternalFlashFiles.First();
						if (assetSource.ExternalFlashFiles.Count() > 1 && assetSource.ExternalFlashFiles.ElementAt(1) != null)
						{
							if (Context.TinittusIsEnabledOnServer && !Context.TinitusIsEnabledOnDevice)
							{
								secondFlashEncrypted = assetSource.ExternalFlashFiles.ElementAt(1);
							}
							else if (!Context.TinittusIsEnabledOnServer && Context.TinitusIsEnabledOnDevice)
							{
								shouldRemoveTIN = true;
							}
						}
						// With no image at all, the node either only removes TIN or skips
						// entirely.
						if(externalFlashEncrypted == null && secondFlashEncrypted == null)
						{
							if (!Context.TinittusIsEnabledOnServer && Context.TinitusIsEnabledOnDevice)
							{
								shouldRemoveTIN = true;
							}
							else
							{ 
								shouldSkip = true;
							}
						}
					}
					else
					{
						sectorFlash = assetSource.ExternalFlashFiles;
					}
				}
			}
		}

		protected override void OnCancel()
		{

		}

		/// <summary>
		/// Writes bytes to external flash starting at startAddress, one 32-byte packet at a time,
		/// and waits for each acknowledgement before sending the next. It returns false on cancel
		/// or failure, calling OnTryAgain for failures. Progress maps into the range percentageSeed
		/// to percentageSeed + percentagePortion. Example: 70 bytes give packets at offsets 0 and
		/// 32, then one at 64 holding the last 6 bytes plus 26 filler bytes, so 96 bytes of flash
		/// are written. Empty input writes nothing and returns true.
		/// </summary>
		protected bool ProgramExternalFlashSector(uint startAddress, byte[] bytes, float percentagePortion, float percentageSeed)
		{
			byte[] decryptedBytes = (usesCommonEncryption) ? Encrypt.DecryptDESByteArray(bytes) : bytes;
			uint dataLength = (uint)decryptedBytes.Length;
			uint modNumber = dataLength % FLASH_WRITE_DATA_SIZE;
			uint writeAddress = startAddress;
			uint index = 0;
			byte[] writeData = new byte[FLASH_WRITE_DATA_SIZE];
			uint lastProgressReport = 0;
			// Loops over whole chunks only; dataLength - modNumber is a multiple of 32, so the
			// leftover bytes go to the padded packet below.
			for (uint i = 0; i < dataLength - modNumber; i += FLASH_WRITE_DATA_SIZE)
			{
				if (IsCancelled)
				{
					return false;
				}

				Array.Copy(decryptedBytes, index, writeData, 0, FLASH_WRITE_DATA_SIZE);
				byte[] writeCommand = DiagHelper.ExternalFlashWritePacket(writeAddress, writeData);
				byte[] readData;

				if (Device.WriteBytes(writeCommand) == false)
				{
					OnTryAgain(new Exception("External Flash Update: Write Bytes Failed At Address " + writeAddress));
					return false;
				}

				readData = Device.ReadBytes();
				// A reply is accepted only when its third byte holds the expected status value; a
				// missing reply counts as failure.
				if (readData == null || 0x02 != readData[2])
				{
					OnTryAgain(new Exception("External Flash Update: Verify Bytes Failed At Address " + writeAddress));
					return false;
				}

				index += FLASH_WRITE_DATA_SIZE;
				writeAddress += FLASH_WRITE_DATA_SIZE;

				// Percent is based on the offset before this chunk and is only reported when the
				// integer value changes. Example: i = 320 of 1000 bytes gives 32, reported as 0.32
				// * portion + seed.
				uint percent = (uint)(100d * i / dataLength);
				if (lastProgressReport != percent)
				{
					lastProgressReport = percent;
					OnProgress(((float)percent / 100f) * percentagePortion + percentageSeed);
				}
			}

			if (modNumber != 0)
			{
				if (IsCancelled)
				{
					return false;
				}

				// Fills the final packet with the remaining bytes first, then 0xFF up to 32 bytes,
				// so the device always receives full-size packets.
				for (int j = 0; j < FLASH_WRITE_DATA_SIZE; ++j)
				{
					if (j < modNumber)
					{
						writeData[j] = decryptedBytes[index + j];
					}
					else
					{
						writeData[j] = 0xFF;
					}
				}
				byte[] writeCommand = DiagHelper.ExternalFlashWritePacket(writeAddress, writeData);
				byte[] readData;

				if (Device.WriteBytes(writeCommand) == false)
				{
					OnTryAgain(new Exception("External Flash Update: Left Over Write Bytes Failed At Address " + writeAddress));
					return false;
				}

				readData = Device.ReadBytes();
				if (readData == null || 0x02 != readData[2])
				{
					OnTryAgain(new Exception("External Flash Update: Left Over Verify Bytes Failed At Address " + writeAddress));
					return false;
				}

				index += FLASH_WRITE_DATA_SIZE;
				writeAddress += FLASH_WRITE_DATA_SIZE;
			}
			return true;
		}

		/// <summary>
		/// Generic routine for devices outside both chip lists. It erases, programs, then
		/// optionally signs. Erase is given 12% of progress and programming the remaining 88%. Any
		/// failing step calls OnTryAgain and returns without OnFinished.
		/// </summary>
		protected void ProgramExtFlash()
		{
			float erasePercentage = 0.12f;
			float remainingPercentage = 1 - erasePercentage;

			byte[] readData;

			int eraseTime = 0;
			// Total erase time is the sum over the programmed sectors, or over all of the device's
			// external flash sectors in whole-image mode.
			IEnumerable<CommonDeviceSector> sectorList = (sectors != null) ? sectors : Device.PropertyContainer.ExternalFlashSectors;
			foreach (CommonDeviceSector sect in sectorList)
			{
				eraseTime += sect.EraseTimeInMillis;
			}
			if (sectors == null)
			{
				//Full external flash erase and programming
				if (externalFlashEncrypted != null)
				{
					// Whole-image mode issues a single erase command for the full external flash,
					// then writes from address zero.
					byte[] eraseCommand = DiagHelper.ExternalFlashErase();
					if (Device.WriteBytes(eraseCommand) == false)
					{
						OnTryAgain(new Exception("External Flash Update: Write Erase Command Failed"));
						return;
					}

					OnWaitForDevice(eraseTime, erasePercentage, 0);
					readData = Device.ReadBytes(); // Default 10 seconds
					if (readData == null || 0x02 != readData[2])
					{
						OnTryAgain(new Exception("External Flash Update: Verify Erase Response Failed"));
						return;
					}

					if (ProgramExternalFlashSector(0x00, externalFlashEncrypted, remainingPercentage, erasePercentage) == false)
					{
						return;
					}
				}
				// The second image uses its own erase command and sector list, and it runs
				// progress again from 0 to 1 under SecondTitle.
				if (secondFlashEncrypted != null)
				{
					if (SecondTitle != null)
					{
						saveTitleString = Title;
						Title = SecondTitle;
					}
					eraseTime = 0;
					erasePercentage = 0.12f;
					remainingPercentage = 1 - erasePercentage;
					sectorList = Device.PropertyContainer.SecondFlashSectors;
					foreach (CommonDeviceSector sect in sectorList)
					{
						eraseTime += sect.EraseTimeInMillis;
					}

					byte[] eraseCommand = DiagHelper.ExternalFlashEraseTinnitus();
					if (Device.WriteBytes(eraseCommand) == false)
					{
						OnTryAgain(new Exception("External Flash Update: Write Erase Command Failed"));
						return;
					}

					OnWaitForDevice(eraseTime, erasePercentage, 0);
					readData = Device.ReadBytes(); // Default 10 seconds
					if (readData == null || 0x02 != readData[2])
					{
						OnTryAgain(new Exception("External Flash Update: Verify Erase Response Failed"));
						return;
					}
					// Writes start at the first second-flash sector's address.
					var secondSector = Device.PropertyContainer.SecondFlashSectors.ElementAt(0);
					uint startAddress = secondSector.StartAddress;
					if (ProgramExternalFlashSector(startAddress, secondFlashEncrypted, remainingPercentage, erasePercentage) == false)
					{
						return;
					}
				}
			}
			else
			{
				//Sector-based External flash erases and programming
				foreach (var sect in sectors)
				{
					// Each sector is erased as a 64k sector at its start address.
					byte[] eraseCommand = DiagHelper.ExternalFlashSectorErase(sect.StartAddress, DiagHelper.EraseFlashSubCommand.Sector64k);
					if (Device.WriteBytes(eraseCommand) == false)
					{
						OnTryAgain(new Exception("External Flash Update: Write Erase Command Failed"));
						return;
					}
					// Blocks for the sector's erase time before reading the reply, and checks
					// cancellation only after that read.
					System.Threading.Thread.Sleep(sect.EraseTimeInMillis);
					readData = Device.ReadBytes(); // Default 10 seconds
					if (IsCancelled)
						return;
					if (readData == null || 0x02 != readData[2])
					{
						OnTryAgain(new Exception("External Flash Update: Verify Erase Response Failed"));
						return;
					}
					// Example: a 400 ms sector out of 1600 ms total reports 0.25 * 0.12 = 0.03; a
					// zero total reports the full erase share.
					if (eraseTime > 0)
						OnProgress(sect.EraseTimeInMillis / (float)(eraseTime) * erasePercentage);
					else
						OnProgress(erasePercentage);
				}

				// Programming splits the remaining 88% evenly across sectors. With 4 sectors each
				// gets 0.22, so the sector at index 2 starts at 2 * 0.22 + 0.12 = 0.56.
				float percentageIncrement = remainingPercentage / sectors.Count();
				int index = 0;
				foreach (var sect in sectors)
				{
					if (ProgramExternalFlashSector(sect.StartAddress, sectorFlash.ElementAt(index), percentageIncrement, (index * percentageIncrement + erasePercentage)) == false)
					{
						return;
					}
					index++;
				}
			}

			// Signing runs only when both the node and the device ask for it; the TIN lockout
			// changes below are only reached here.
			if (appSignsFlash && Device.PropertyContainer.SignExternalFlash)
			{
				byte[] signCommand = DiagHelper.ExternalFlashSignPacket();
				if (Device.WriteBytes(signCommand) == false)
				{
					OnTryAgain(new Exception("External Flash Update: Sign Write Failed"));
					return;
				}
				readData = Device.ReadBytes();
				if (readData == null || 0x02 != readData[2])
				{
					OnTryAgain(new Exception("External Flash Update: Sign Verify Failed"));
					return;
				}
				
				if (secondFlashEncrypted != null)
				{
					signCommand = DiagHelper.ExternalFlashSignTinnitus();
					if (Device.WriteBytes(signCommand) == false)
					{
						OnTryAgain(new Exception("External Flash Update: Sign TIN Write Failed"));
						return;
					}
					readData = Device.ReadBytes();
					if (readData == null || 0x02 != readData[2])
					{
						OnTryAgain(new Exception("External Flash Update: Sign TIN Verify Failed"));
						return;
					}

					// Enable TIN file
					byte[] eepromData = { 0 };
					// Writes lockout value 0 after signing the second image, then reads the
					// parameter back and requires byte 7 of the reply to be 0.
					signCommand = DiagHelper.CreateDiagexWriteEepromPacket((byte)DiagHelper.diagExEepromParamId.TIN_LOCKOUT_STATUS, eepromData, Device.PropertyContainer.CommandDestination, Device.PropertyContainer.CommandSource);
					if (Device.WriteBytes(signCommand) == false)
					{
						OnTryAgain(new Exception("External Flash Update: TIN Lockout Clear Write Failed"));
						return;
					}
					readData = Device.ReadBytes();
					if (readData == null || 0x02 != readData[2])
					{
						OnTryAgain(new Exception("External Flash Update: TIN Lockout Clear Read Failed"));
						return;
					}
					// Verify the write of the lockout is successful
					signCommand = DiagHelper.CreateDiagexReadEepromPacket((byte)DiagHelper.diagExEepromParamId.TIN_LOCKOUT_STATUS, 1, Device.PropertyContainer.CommandDestination, Device.PropertyContainer.CommandSource);
					if (Device.WriteBytes(signCommand) == false)
					{
						OnTryAgain(new Exception("External Flash Update: TIN Lockout Clear Write Verify Failed"));
						return;
					}
					readData = Device.ReadBytes();
					if ((readData == null || 0x02 != readData[2]) || (readData[7] != 0))
					{
						OnTryAgain(new Exception("External Flash Update: TIN Lockout Clear Read Verify Failed"));
						return;
					}
				}
				else if(shouldRemoveTIN)
				{
					// Disable TIN file
					byte[] eepromData = { 1 };
					// Same write-and-read-back sequence as above with value 1, used when TIN
					// should be removed and no second image was written.
					signCommand = DiagHelper.CreateDiagexWriteEepromPacket((byte)DiagHelper.diagExEepromParamId.TIN_LOCKOUT_STATUS, eepromData, Device.PropertyContainer.CommandDestination, Device.PropertyContainer.CommandSource);
					if (Device.WriteBytes(signCommand) == false)
					{
						OnTryAgain(new Exception("External Flash Update: TIN Lockout Set Write Failed"));
						return;
					}
					readData = Device.ReadBytes();
					if (readData == null || 0x02 != readData[2])
					{
						OnTryAgain(new Exception("External Flash Update: TIN Lockout Set Read Failed"));
						return;
					}
					// Verify the write of the lockout is successful
					signCommand = DiagHelper.CreateDiagexReadEepromPacket((byte)DiagHelper.diagExEepromParamId.TIN_LOCKOUT_STATUS, 1, Device.PropertyContainer.CommandDestination, Device.PropertyContainer.CommandSource);
					if (Device.WriteBytes(signCommand) == false)
					{
						OnTryAgain(new Exception("External Flash Update: TIN Lockout Set Write Verify Failed"));
						return;
					}
					readData = Device.ReadBytes();
					if ((readData == null || 0x02 != readData[2]) || (readData[7] != 1))
					{
						OnTryAgain(new Exception("External Flash Update: TIN Lockout Set Read Verify Failed"));
						return;
					}
				}
			}

			// Reached only when every step succeeded.
			OnProgress(1);
			OnFinished();
		}

		/// <summary>
		/// Programs flash that uses SST25 chip type.  This will basically retrieve the IntelHex file 
		/// and program it to the device in chunks.
		/// </summary>
		protected void ProgramExtFlashSST25()
		{
			//Get file to program
			byte[] sendPacket, readData;
			// Decrypts the full image when common encryption applies; the routine uses neither
			// sectors nor the second image as data.
			byte[] intelHex = (usesCommonEncryption) ? Encrypt.DecryptDESByteArray(externalFlashEncrypted) : externalFlashEncrypted;
			uint hexLen = (uint)intelHex.Length;
			uint hexIndex = 0;
			byte[] bufHex = new byte[64];
			int len;
			string stringHex;
			byte dataLen;
			uint address;
			byte[] data = new byte[32];
			float percentage = 0.0f;
			float percentageIncrement = 1.0f / hexLen;   //Update on each packet

			//Now program.
			byte[] writeCommand = DiagHelper.DiagexEraseExternalFlash(Device.PropertyContainer.CommandDestination, Device.PropertyContainer.CommandSource);
			if (Device.WriteBytes(writeCommand) == false)
			{
				OnTryAgain(new Exception("External Flash Update: Write Erase Command Failed"));
				return;
			}
			//Wait for 10 seconds on the response
			int eraseTime = 0;
			IEnumerable<CommonDeviceSector> sectorList = (sectors != null) ? sectors : Device.PropertyContainer.ExternalFlashSectors;
			foreach (CommonDeviceSector sect in sectorList)
			{
				eraseTime += sect.EraseTimeInMillis;
			}			
			OnWaitForDevice(eraseTime, 0, 0);
			readData = Device.ReadBytes(); // Default 10 seconds
			// Erase and write replies here are checked on their first byte, unlike the generic
			// routine's third-byte check.
			if (readData == null || 0x94 != readData[0])
			{
				OnTryAgain(new Exception("External Flash Update: Verify Erase Response Failed"));
				return;
			}
			while (hexIndex < hexLen)
			{
				//Get Record 
				len = 0;
				// Copies one text record up to its line-feed byte into bufHex; the line feed
				// itself is stepped over at the end of the outer loop.
				while (intelHex[hexIndex] != 0x0A)                    //Read out packet until carriage return.
				{
					bufHex[len++] = intelHex[hexIndex++];
				}

				//Hexify data
				stringHex = System.Text.Encoding.ASCII.GetString(bufHex);
				// Parses the record as text: characters 1-2 give the data length in hex,
				// characters 3-10 the address, and data byte pairs start at character 13. Example:
				// a length field of 10 yields 16 data bytes read from characters 13 to 44.
				dataLen = Convert.ToByte(stringHex.Substring(1, 2), 16);
				address = Convert.ToUInt32(stringHex.Substring(3, 8), 16);
				for (int i = 0; i < dataLen; i++)
				{
					data[i] = Convert.ToByte(stringHex.Substring(13 + i * 2, 2), 16);
				}

				//Now program                
				sendPacket = DiagHelper.DiagexWriteFlash(Device.PropertyContainer.CommandDestination, Device.PropertyContainer.CommandSource, address, data, dataLen);
				if (Device.WriteBytes(sendPacket) == false)
				{
					OnTryAgain(new Exception("External Flash Update: Write Command Failed"));
					return;
				}
				//Response may take longer on first write for some SST chips...
				if (address == 0)
				{
					// A record at address zero gets an extra OnWaitForDevice call before the
					// normal one.
					OnWaitForDevice(2, percentage, 0);
				}
				OnWaitForDevice(1, percentage, 0);
				readData = Device.ReadBytes(); // Default 10 seconds
				if (readData == null || 0x95 != readData[0])
				{
					OnTryAgain(new Exception("External Flash Update: Verify Response Failed"));
					return;
				}
				// Progress is the share of the file consumed so far, e.g. 500 of 2000 bytes gives
				// 0.25, which is passed to the next wait.
				percentage = percentageIncrement * hexIndex;
				//Increment index to account for 0x0A hex value.
				hexIndex++;
			}
			OnProgress(1);
			OnFinished();
		}

		/// <summary>
		/// ZB25 variant of the record-based routine. It reads the same text records but may merge a
		/// record with the one after it into a single packet. It also tags each packet with a
		/// sequence indicator, so the device sees first, middle and last packets.
		/// </summary>
		private void ProgramExtFlashZB25()
		{
			//Get file to program
			byte[] sendPacket, readData;
			byte[] intelHex = (usesCommonEncryption) ? Encrypt.DecryptDESByteArray(externalFlashEncrypted) : externalFlashEncrypted;
			uint hexLen = (uint)intelHex.Length;
			uint hexIndex = 0;
			byte[] bufHex = new byte[64];
			int  count;
			string stringHex;
			byte sequenceIndicator = EXT_FLASH_FIRST_PACKET;
			ushort dataLen, nextDataLen;
			uint address, nextAddress;
			byte[] data = new byte[32];
			float percentage = 0.0f;
			float percentageIncrement = 1.0f / hexLen;   //Update on each packet

			//Now program.
			byte[] writeCommand = DiagHelper.DiagexEraseExternalFlash(Device.PropertyContainer.CommandDestination, Device.PropertyContainer.CommandSource);
			if (Device.WriteBytes(writeCommand) == false)
			{
				OnTryAgain(new Exception("External Flash Update: Write Erase Command Failed"));
				return;
			}
			//Wait for 10 seconds on the response
			int eraseTime = 0;
			IEnumerable<CommonDeviceSector> sectorList = (sectors != null) ? sectors : Device.PropertyContainer.ExternalFlashSectors;
			foreach (CommonDeviceSector sect in sectorList)
			{
				eraseTime += sect.EraseTimeInMillis;
			}
			OnWaitForDevice(eraseTime, 0, 0);
			readData = Device.ReadBytes(); // Default 10 seconds
			if (readData == null || 0x94 != readData[0])
			{
				OnTryAgain(new Exception("External Flash Update: Verify Erase Response Failed"));
				return;
			}
			while (hexIndex < hexLen)
			{
				//Get Record 
				count = 0;
				while (intelHex[hexIndex] != 0x0A)                    //Read out packet until carriage return.
				{
					bufHex[count++] = intelHex[hexIndex++];
				}

				//Hexify data
				stringHex = System.Text.Encoding.ASCII.GetString(bufHex);
				dataLen = Convert.ToByte(stringHex.Substring(1, 2), 16);
				address = Convert.ToUInt32(stringHex.Substring(3, 8), 16);
				for (int i = 0; i < dataLen; i++)
				{
					data[i] = Convert.ToByte(stringHex.Substring(13 + i * 2, 2), 16);
				}

				//Increment index to account for 0x0A hex value.
				hexIndex++;

				// Can this packet be combined with next packet?
				// Combine if the address of the next packet is an increment of this data length
				if (hexIndex < hexLen)
				{
					// Store previous address, data pointer, and length
					uint prevAddress = address;
					uint prevDataLen = dataLen;

					// Get next packet for evaluation
					count = 0;
					// Looks ahead without moving hexIndex, so an unmerged next record is parsed
					// again on the next pass.
					uint nextIndex = hexIndex;
					while (intelHex[nextIndex] != 0x0A)	// read out packet until CR
					{
						bufHex[count++] = intelHex[nextIndex++];
					}
					stringHex = System.Text.Encoding.ASCII.GetString(bufHex);
					nextDataLen = Convert.ToByte(stringHex.Substring(1, 2), 16);
					nextAddress = Convert.ToUInt32(stringHex.Substring(3, 8), 16);

					// If the next packet is consecutive to this one, then combine data and move past it.
					// Otherwise, leave it to be sent on its own.
					if (nextAddress == prevAddress + prevDataLen)
					{
						// Use same hex string, but append data to data array and restore the dataLen / address to be written.
						for (int i = 0; i < nextDataLen; i++)
						{
							// Merges when the next record starts right after this one. Example: 16
							// bytes at 0x100 followed by 16 bytes at 0x110 become one 32-byte
							// packet at 0x100. Only one following record is merged per packet.
							data[prevDataLen + i] = Convert.ToByte(stringHex.Substring(13 + i * 2, 2), 16);
						}
						dataLen = (ushort)(prevDataLen + nextDataLen);
						address = prevAddress;
						hexIndex = nextIndex + 1;
						// If the merged record ended the file, this packet is the last.
						if (hexIndex >= hexLen)
						{
							sequenceIndicator = EXT_FLASH_LAST_PACKET;
						}
					}
				}
				else
				{
					// this is the end of the file so indicate sequenceIndicator as LAST regardless of if this is the first packet.
					sequenceIndicator = EXT_FLASH_LAST_PACKET;
				}

				//Now program                
				sendPacket = DiagHelper.DiagexWriteZB25Flash(Device.PropertyContainer.CommandDestination, Device.PropertyContainer.CommandSource, 
														     address, data, dataLen, sequenceIndicator);
				if (Device.WriteBytes(sendPacket) == false)
				{
					OnTryAgain(new Exception("External Flash Update: Write Command Failed"));
					return;
				}
	
				OnWaitForDevice(1, percentage, 0);
				readData = Device.ReadBytes();
				if (readData == null || readData[0] != 0x95)
				{
					OnTryAgain(new Exception("External Flash Update: Verify Response Failed"));
					return;
				}
				// Progress uses hexIndex after the line feed, so a merged packet advances it by
				// both records.
				percentage = percentageIncrement * hexIndex;

				//Reset packet indicator
				sequenceIndicator = EXT_FLASH_MIDDLE_PACKET;
			}
			OnProgress(1);
			OnFinished();
		}

		// True if the current connected device uses an SST25 external flash chip
		private bool DoesDeviceUseSST25()
		{
			// Matches by the runtime type of the property container. Any other type falls through
			// to the generic routine unless it is a ZB25 type.
			return Device.PropertyContainer is FlagshipRx || Device.PropertyContainer is FlagshipTx
				|| Device.PropertyContainer is PerformanceRx
				|| Device.PropertyContainer is Quick7PRx
				|| Device.PropertyContainer is Quick7X
				|| Device.PropertyContainer is Quick7MXPRx
				|| Device.PropertyContainer is Quick7MXPRx_Blue;
		}

		// True if the current connected device is a haloPRx/haloPTx/haloXRx/haloXTx device
		private bool DoesDeviceUseZB25()
		{
			// Checked before the SST25 list in OnAttemptStarted.
			return Device.PropertyContainer is HaloPRx || Device.PropertyContainer is HaloPTx || Device.PropertyContainer is HaloXRx
					|| Device.PropertyContainer is HaloXTx;
		}
	}
}
