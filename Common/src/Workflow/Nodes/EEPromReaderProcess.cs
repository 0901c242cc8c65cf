/*
 * Reads a range of EEPROM in chunks no larger than the device's EEPromDataSize and gathers them
 * into one buffer. It then writes that buffer to a timestamped file in a per-application folder
 * under the shared data path. The output path is stored on the message built by
 * OnCreateNodeMessage, which the two writer methods read back. The file holds raw bytes, hex text,
 * or a report with a header and address sections. Cancellation is checked between reads and during
 * writing. A failed read, or an exception while writing, asks for a retry.
 */
using System;
using System.IO;
using System.Text;
using Common.DTO;
using Common.Workflow.Messages;


namespace Common.Workflow.Nodes
{
	public class EEPromReaderProcess : DeviceTolerantMessagingNode
	{
		/// <summary>
		/// Bytes per report line: a newline follows each byte whose address is one below a multiple
		/// of 16.
		/// </summary>
		private const byte LINE_BREAK_THRESHOLD = 16;
		private const string SECTION_DIVIDER_LINE_HEX = "-----------------------------------------------";
		private const string SECTION_DIVIDER_LINE_DEC = "-------------------------------------------------------------------------------";
		/// <summary>
		/// The report starts a new section, with a divider and the address, at every multiple of
		/// 256.
		/// </summary>
		private const ushort ADDRESS_DISPLAY_DIVISOR = 0x100;

		public enum OutputFormat
		{
			Report,
			Raw
		}

		private int length;
		private ushort startAddress;
		private bool isOutputInHex;
		private OutputFormat outputFormat;
		private PresetInfo pInfo;

		private EEPromReaderMessage eePromReaderMessage;

		public EEPromReaderProcess(CommonDevice _device, WorkflowTolerance _tolerance, ushort _startAddress,
			int _length, bool _outputInHex, OutputFormat _outFormat, PresetInfo _pInfo = null)
			: base(_device, _tolerance)
		{
			outputFormat = _outFormat;
			isOutputInHex = _outputInHex;
			startAddress = _startAddress;
			length = _length;
			pInfo = _pInfo;
		}

		protected override WorkflowMessage OnCreateNodeMessage()
		{
			eePromReaderMessage = new EEPromReaderMessage();
			return eePromReaderMessage;
		}

		protected override void OnAttemptStarted()
		{
			var progress = 0u;
			var progressCalc = 0u;
			var progressCalcCount = 0u;
			var targetStartAddress = startAddress;
			// Computed as int, so start plus length is not limited to the ushort range.
			int targetEndAddress = (targetStartAddress + length);
			var totalBytesReadOffset = 0;

			byte[] bytesRead = new byte[Device.PropertyContainer.EEPromDataSize];
			byte[] totalBytesRead = new byte[length];

			// Example: length 100 with EEPromDataSize 32 gives ceil(3.125) = 4 reads. Any length
			// below the chunk size gives one read.
			uint outerLoopCount = (length < Device.PropertyContainer.EEPromDataSize) ?
					1 : (uint)Math.Ceiling(length / (float)Device.PropertyContainer.EEPromDataSize);

			//Fire off the reads, one at a time
			for (uint i = 0; i < outerLoopCount; i++)
			{
				// Only the final chunk is shortened. Starting at 0 with length 100, reads at 0, 32
				// and 64 take 32 bytes, and the read at 96 takes 100 - 96 = 4.
				byte lengthToRetrieve = (targetStartAddress + Device.PropertyContainer.EEPromDataSize) > targetEndAddress
					? Convert.ToByte(targetEndAddress - targetStartAddress)
					: Device.PropertyContainer.EEPromDataSize;

				if (IsCancelled)
				{
					return;
				}

				//Read the bytes from the device
				bytesRead = Device.ReadEEProm(targetStartAddress, lengthToRetrieve);
				if (bytesRead == null)
				{
					OnTryAgain(new Exception("EEProm Reader Process: Read Bytes Failed At Address " + targetStartAddress));
					return;
				}

				if (IsCancelled)
				{
					return;
				}

				//Copy the bytes we read into the buffer
				Array.Copy(bytesRead, 0, totalBytesRead, totalBytesReadOffset, lengthToRetrieve);

				//Update the progress bar, but only if we actually updated our progress
				double progressDivisor = 100;
				// Uses the count from before this read, and dividing by 1.111... keeps read
				// progress at or below 90%, leaving the rest to the final OnProgress(1). With 4
				// reads this yields 0, 22, 45 and 67. The first value equals the initial 0, so
				// nothing is reported for it.
				progressCalc = (uint)((progressDivisor * (float)progressCalcCount) / (float)outerLoopCount / 1.111111111111d);
				progressCalcCount++;

				if (progress != progressCalc)
				{
					progress = progressCalc;
					OnProgress((float)progressCalc / (float)progressDivisor);
				}

				//Update the loop variants
				totalBytesReadOffset += lengthToRetrieve;
				targetStartAddress += lengthToRetrieve;
			}

			//Check to see if we need to output the EEProm contents to a file
			try
			{
				//Prepare our output directory
				string rootOutputPath = Path.Combine(FileLocations.SharedDataPath, "EEPromOutput");
				if (!Directory.Exists(rootOutputPath))
				{
					Directory.CreateDirectory(rootOutputPath);
				}

				// The folder name is the application id in hex and then in decimal; for example,
				// id 26 gives "1A-26".
				string eePromOutputPath = Device.PropertyContainer.ApplicationId.ToString("X2") + "-" + Device.PropertyContainer.ApplicationId;
				rootOutputPath = Path.Combine(rootOutputPath, eePromOutputPath);

				if (!Directory.Exists(rootOutputPath))
				{
					Directory.CreateDirectory(rootOutputPath);
				}

				DateTime dtStamp = DateTime.Now;

				// ToFileTime turns the local timestamp into a file-time tick count, so the name
				// carries the read time.
				string filename = "EEPromData" + dtStamp.ToFileTime();

				// Raw binary gets .bin, raw hex text gets .eeprom, and Report gets .txt.
				switch (outputFormat)
				{
					case OutputFormat.Raw:
						if (!isOutputInHex)
						{
							filename += ".bin";
						}
						else
						{
							filename += ".eeprom";
						}
						break;

					case OutputFormat.Report:
						filename += ".txt";
						break;
				}

				eePromReaderMessage.OutputPath = Path.Combine(rootOutputPath, filename);

				if (IsCancelled)
				{
					return;
				}

				switch (outputFormat)
				{
					case OutputFormat.Raw:
						OutputWithRawFormat(dtStamp, totalBytesRead);
						break;

					case OutputFormat.Report:
						OutputWithReportFormat(dtStamp, totalBytesRead);
						break;

					//Unhandled Cases
					default:
						break;
				}

				if (IsCancelled)
				{
					return;
				}
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);

				OnTryAgain(new Exception("EEProm Reader Process: Output bytes failed"));
			}

			OnProgress(1);
			OnFinished();
		}

		protected void OutputWithRawFormat(DateTime dtStamp, byte[] totalBytesRead)
		{
			if (!isOutputInHex)
			{
				File.WriteAllBytes(eePromReaderMessage.OutputPath, totalBytesRead);
			}
			else
			{
				using (var writeStream = new StreamWriter(eePromReaderMessage.OutputPath, false))
				{
					writeStream.Write(totalBytesRead.BytesToHex());
				}

			}
		}

		/// <summary>
		/// Writes the header, then one cell per byte, 16 per line, with a divider at each 256-byte
		/// boundary. Addresses advance from startAddress, not from the buffer index.
		/// </summary>
		protected void OutputWithReportFormat(DateTime dtStamp, byte[] totalBytesRead)
		{
			var targetStartAddress = startAddress;
			var lineDivider = !isOutputInHex ? SECTION_DIVIDER_LINE_DEC : SECTION_DIVIDER_LINE_HEX;
			var addressDivider = !isOutputInHex ?
				targetStartAddress.ToString() : targetStartAddress.ToString("X2");

			var headerBuilder = new StringBuilder();

			headerBuilder.AppendLine(string.Format("Product:             {0}", Device.PropertyContainer.ProductString));
			headerBuilder.AppendLine(string.Format("Product Id:          {0}", (!isOutputInHex ?
				Device.PropertyContainer.ApplicationId.ToString() : Device.PropertyContainer.ApplicationId.ToString("X2"))));
			headerBuilder.AppendLine(string.Format("Preset:              {0}", (pInfo == null) ? "N/A" : pInfo.DisplayName));
			headerBuilder.AppendLine(string.Format("Start Address:       {0}", (!isOutputInHex ?
				startAddress.ToString() : startAddress.ToString("X2"))));
			headerBuilder.AppendLine(string.Format("# of Bytes:          {0}", length));
			headerBuilder.AppendLine(string.Format("UTC Date/Time:       {0} {1}",
				dtStamp.ToUniversalTime().ToString("MM/dd/yyyy HH:mm:ss"), "UTC"));
			headerBuilder.AppendLine(string.Format("Local Date/Time:     {0} {1}",
				dtStamp.ToString("MM/dd/yyyy HH:mm:ss"), TimeZoneInfo.Local.StandardName));
			headerBuilder.Append(string.Format("Output Format:       {0}", (!isOutputInHex ? "Decimal" : "Hex")));

			using (var outfile = new StreamWriter(eePromReaderMessage.OutputPath, false))
			{
				outfile.WriteLine(headerBuilder.ToString());

				//Output the initial spaces
				if ((targetStartAddress % ADDRESS_DISPLAY_DIVISOR) != 0)
				{
					outfile.WriteLine();
					outfile.WriteLine(lineDivider + addressDivider);
					outfile.WriteLine();

					var numInitialSpaces = (targetStartAddress % LINE_BREAK_THRESHOLD);
					for (int i = 0; i < numInitialSpaces; i++)
					{
						if (!isOutputInHex)
						{
							outfile.Write("   ");
						}
						else
						{
							outfile.Write("    ");
						}
					}
				}

				//Output the bytes as either hex or a decimal
				for (int i = 0; i < totalBytesRead.Length; i++)
				{
					if (IsCancelled)
					{
						break;
					}

					// When the start is aligned, this branch writes the first divider too, because
					// the block above was skipped.
					if ((targetStartAddress % ADDRESS_DISPLAY_DIVISOR) == 0)
					{
						addressDivider = !isOutputInHex ? targetStartAddress.ToString() : targetStartAddress.ToString("X2");
						outfile.WriteLine();
						outfile.WriteLine(lineDivider + addressDivider);
						outfile.WriteLine();
					}

					byte dataToWrite = totalBytesRead[i];
					// Decimal cells are padded to four characters: 7 becomes "   7", 42 becomes "
					// 42", and 200 becomes " 200".
					if (!isOutputInHex)
					{
						if (dataToWrite >= 100)
						{
							outfile.Write(" ");
						}
						else if (dataToWrite >= 10)
						{
							outfile.Write("  ");
						}
						else
						{
							outfile.Write("   ");
						}

						outfile.Write((int)dataToWrite);
					}
					else
					{
						outfile.Write(dataToWrite.ByteToHex());
					}

					outfile.Write(' ');

					// The address is incremented before the test. The byte at 0x0F makes it 0x10,
					// which ends the line.
					if ((++targetStartAddress % LINE_BREAK_THRESHOLD) == 0)
					{
						outfile.WriteLine();
					}
				}
			}
		}

		#region Pre-Start Checks

		protected override Exception OnValidateStart()
		{
			// Reading is refused before the attempt starts while the device reports bootloader
			// mode.
			if (Device.PropertyContainer.IsBootloader)
			{
				return new Exception("Cannot read EEProm while in bootloader.");
			}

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
