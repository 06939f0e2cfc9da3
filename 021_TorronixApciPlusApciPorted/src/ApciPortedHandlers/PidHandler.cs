/*
 * Reads and programs J1587 PIDs and PPIDs through a Port, converting between raw reply bytes and
 * scaled doubles, byte tables or Latin-1 text. Each read entry point checks authorization and the
 * database format, then ReadPid or ReadPpid builds a request and retries SendReceive while replies
 * time out or are filtered. It then checks that the reply echoes the requested identifier, cuts
 * out the data bytes and hands them to GetValueAccordingToFormat. Programming runs the other way:
 * it validates the inputs, undoes the scaling in BuildProgramPpidData, and lets SendProgramPpid
 * frame, send and judge the acknowledgement. One odometer case (MID 140, PPID 250, three unsigned
 * numeric bytes) uses its own payload, filter and acknowledgement layout throughout.
 */
using System;
using System.Linq;
using System.Text;
using Torronix.ApciPlus.Communication.J1587;
using Torronix.ApciPlus.Communication.J1587.Common;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.ApciPorted.Communication;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;

namespace Torronix.ApciPlus.ApciPorted.ApciPortedHandlers
{
	internal static class PidHandler
	{
		private static readonly PrivateLog log = new PrivateLog(typeof(PidHandler));

		// J1587 PPID encoding and protocol constants used by the read/program handlers.
		private const short MaxSingleBytePpidNumber = 127;
		private const short MaxTwoBytePpidNumber = 191;
		private const short FirstVariableLengthPpidNumber = 192;
		private const short FirstReservedPpidNumber = 254;
		private const byte MaxVariableDataLength = 13;
		private const byte TwoByteWidth = 2;
		private const byte FourByteWidth = 4;
		private const byte NumericFormat = 0;
		private const byte StringFormat = 1;
		private const byte TableFormat = 2;
		private const byte LegacyOdometerMid = 140;
		private const short LegacyOdometerPpidNumber = 250;
		private const byte LegacyOdometerByteCount = 3;
		private const byte LegacyOdometerRequestLength = 7;
		private const byte LegacyOdometerRequestMarker = 0xFF;
		private const byte LegacyOdometerAckMarker = 0xFE;
		private const byte LegacyOdometerAckLength = 11;
		private const byte StandardAckLength = 5;
		private const byte ProgramPpidLengthOverhead = 2;
		private const int MidIndex = 2;
		private const int LengthIndex = 3;
		private const int PcmdIndex = 4;
		private const int PpidNumberIndex = 5;
		private const int DataIndex = 6;
		private const int LegacyOdometerMarkerIndex = 7;
		private const int LegacyOdometerDataIndex = 8;
		private const int BitsPerByte = 8;
		private const int ThirdByteShift = BitsPerByte * 2;

		internal static ReturnCode ReadNumericPid(Port MyPort, byte mid, PIDStruct pPIDStruct, ComProps comStruct, double[] dValue)
		{
			if (!Authorization.ENABLE_READ_NUMERIC_PID) return ReturnCode.NotAuthorized;

			if (pPIDStruct.bFormat != NumericFormat && pPIDStruct.bFormat != TableFormat)
				return ReturnCode.InvalidFormatFromApciDb;

			return ReadPid(MyPort, ParameterHandler.NumOrStr.Numeric, mid, pPIDStruct, comStruct, dValue, null, out _);
		}

		internal static ReturnCode ReadStringPid(Port MyPort, byte mid, PIDStruct pPIDStruct, ComProps comStruct, StringBuilder value, out byte length)
		{
			length = 0;

			if (!Authorization.ENABLE_READ_STRING_PID) return ReturnCode.NotAuthorized;

			if (pPIDStruct.bFormat != StringFormat)
				return ReturnCode.InvalidFormatFromApciDb;

			return ReadPid(MyPort, ParameterHandler.NumOrStr.String, mid, pPIDStruct, comStruct, null, value, out length);
		}

		internal static ReturnCode ReadPid(Port MyPort, ParameterHandler.NumOrStr readType, byte mid, PIDStruct pPIDStruct, ComProps comStruct, double[] dValue, StringBuilder value, out byte length)
		{
			length = 0;

			if (MyPort == null) return ReturnCode.SendErrFromPort; //Port Error

			ComProps cStruct = comStruct;

			if (cStruct.numberOfRetries != 0xFF) cStruct.numberOfRetries++;

			// The 16-bit PID number is split into a page and an in-page byte. For example, 300
			// gives page 300/256+1 = 2 and pid 300-256 = 44. Numbers of 512 and above give page 3,
			// which the switch below rejects.
			byte numberOfPages = (byte)(((pPIDStruct.sPIDNumber) / 256) + 1);
			byte pid = (byte)(pPIDStruct.sPIDNumber - 256 * (numberOfPages - 1));

			J1587SendMessage message;

			switch (numberOfPages)
			{
				case 1:
					message = new(new byte[] { Defines.PCMD_TESTER, 0x80, pid, mid }, 1);
					break;
				case 2:
					// A second-page request carries an extra 0xFF byte before the same bytes that
					// a first-page request sends.
					message = new(new byte[] { Defines.PCMD_TESTER, 0xFF, 0x80, pid, mid }, 1);
					break;
				default:
					return ReturnCode.InvalidFormatFromApciDb;
			}

			// The count was raised by one above, so it means total attempts. A stored 2 gives 3
			// sends, and 0xFF is left unchanged so that it cannot wrap to zero attempts.
			byte numberOfRetries = cStruct.numberOfRetries;

			MailboxFilter mailboxFilter = new(mid, (ushort)pPIDStruct.sPIDNumber, 9999, 9999, 9999);

			var returnCode = ReturnCode.VpiTimeoutExpired;
			J1587ReceiveMessage? mailboxMessage = null;

			// The pattern `is A or B` binds tighter than &&. A send is repeated only after a
			// timeout or a filtered reply, and only while attempts remain.
			while (returnCode is ReturnCode.VpiTimeoutExpired or ReturnCode.ReceivedMessageIsFiltered && numberOfRetries > 0)
			{
				returnCode = MyPort.SendReceive(message, cStruct.sendTimeout, mailboxFilter, cStruct.receiveTimeout, out mailboxMessage);
				numberOfRetries--;
			}

			// ReturnCode.Nothing is the success value, so any other result, including the last
			// timeout, goes straight back to the caller.
			if (returnCode != ReturnCode.Nothing) return returnCode;

			switch (numberOfPages)
			{
				case 1:
					// On page 1, byte 1 of the reply must echo the in-page PID before any data is
					// trusted.
					if (mailboxMessage.Message[1] != pid)
					{
						string errorCode = readType == ParameterHandler.NumOrStr.Numeric ? "M2020 C0003" : "M2021 C0003";
						log.Error("{0}:{1}", errorCode, mailboxMessage.Message.ElementAtOrDefault(1));
						return ReturnCode.InvalidResultFromApciPlus; //Invalid ans to PID
					}

					break;

				case 2:
					if (mailboxMessage.Message[1] != 0xFF || mailboxMessage.Message[2] != pid)
					{
						string errorCode = readType == ParameterHandler.NumOrStr.Numeric ? "M2020 C0004" : "M2021 C0004";
						log.Error("{0}:{1}:{2}", errorCode, mailboxMessage.Message[1], mailboxMessage.Message[2]);
						return ReturnCode.InvalidResultFromApciPlus; //Invalid ans to PID
					}

					// Shifting everything one place left drops the page byte, so the pid ends up
					// at index 1 and the data starts at 2, the same layout as a page-1 reply.
					for (int i = 2; i < mailboxMessage.Length; i++)
						mailboxMessage.Message[i - 1] = mailboxMessage.Message[i];

					mailboxMessage.Length--;

					break;
			}

			int dataOffset = 2;

			// The width depends on the in-page number. 0–127 carry one byte and 128–191 carry two.
			// From 192 upward, byte 2 is a length prefix and the data starts at byte 3.
			if (pid <= MaxSingleBytePpidNumber)
				length = 1;
			else if (pid <= MaxTwoBytePpidNumber)
				length = 2;
			else //  pid >= 192
			{
				dataOffset = 3;

				//  Standard says that this field should be present only when
				//  PID is between 192 and 253
				//  Must be used even if might not be filled by every controller
				length = mailboxMessage.Message[2];
			}

			// This checks against both the reported length and the buffer size, so a short or
			// lying length byte cannot make Array.Copy read past the reply.
			if (dataOffset + length > mailboxMessage.Length || dataOffset + length > mailboxMessage.Message.Length)
				return ReturnCode.ReceivedMessageHasWrongLength;

			// Prepare data
			byte[] pData = new byte[length];
			Array.Copy(mailboxMessage.Message, dataOffset, pData, 0, length);

			return GetValueAccordingToFormat(new ConversionDefinition(pPIDStruct), dValue, value, pData);
		}

		internal static ReturnCode ReadNumericPpid(Port MyPort, byte mid, PPIDStruct pPPIDStruct, ComProps comStruct, double[] dValue)
		{
			if (!Authorization.ENABLE_READ_NUMERIC_PPID) return ReturnCode.NotAuthorized;
			if (pPPIDStruct.BFormat != NumericFormat && pPPIDStruct.BFormat != TableFormat)
				return ReturnCode.InvalidFormatFromApciDb;

			return ReadPpid(MyPort, ParameterHandler.NumOrStr.Numeric, mid, pPPIDStruct, comStruct, dValue, null, out _);
		}

		internal static ReturnCode ReadStringPpid(Port MyPort, byte mid, PPIDStruct pPPIDStruct, ComProps comStruct, StringBuilder value, out byte length)
		{
			length = 0;
			if (!Authorization.ENABLE_READ_STRING_PPID) return ReturnCode.NotAuthorized;

			if (pPPIDStruct.BFormat != StringFormat)
				return ReturnCode.InvalidFormatFromApciDb;

			return ReadPpid(MyPort, ParameterHandler.NumOrStr.String, mid, pPPIDStruct, comStruct, null, value, out length);
		}

		internal static ReturnCode ReadPpid(Port MyPort, ParameterHandler.NumOrStr readType, byte mid, PPIDStruct pPPIDStruct, ComProps comStruct, double[] dValue, StringBuilder value, out byte length)
		{
			length = 0;
			if (MyPort == null) return ReturnCode.SendErrFromPort;

			ComProps cStruct = comStruct;
			if (cStruct.numberOfRetries != 0xFF) cStruct.numberOfRetries++;

			// PPID numbers are grouped in blocks of 256, and each group has its own request PCMD.
			// For example, 600 gives group 3, low byte 88 and PCMD 210. Numbers of 2048 and above
			// fall into group 9 and are rejected.
			byte group = (byte)((pPPIDStruct.SPPIDNumber / 256) + 1);
			byte ppidLowByte = (byte)(pPPIDStruct.SPPIDNumber - 256 * (group - 1));

			byte ppidRequestPcmd;
			switch (group)
			{
				case 1: ppidRequestPcmd = 212; break;
				case 2: ppidRequestPcmd = 211; break;
				case 3: ppidRequestPcmd = 210; break;
				case 4: ppidRequestPcmd = 222; break;
				case 5: ppidRequestPcmd = 245; break;
				case 6: ppidRequestPcmd = 246; break;
				case 7: ppidRequestPcmd = 247; break;
				case 8: ppidRequestPcmd = 248; break;
				default: return ReturnCode.InvalidFormatFromApciDb;
			}

			MailboxFilter mailboxFilter = new(mid, Defines.BID_ACTECU,
				9999, ppidRequestPcmd, (ushort)pPPIDStruct.SPPIDNumber);

			// The 4 counts the four bytes that follow it: the group PCMD, 0x80, the low byte and
			// the MID.
			J1587SendMessage message = new(new byte[]
			{
				Defines.PCMD_TESTER,
				Defines.BID_ACTECU,
				mid,
				4,
				ppidRequestPcmd,
				0x80,
				ppidLowByte,
				mid
			}, 1);

			byte numberOfRetries = cStruct.numberOfRetries;

			J1587ReceiveMessage? mailboxMessage = null;
			var returnCode = ReturnCode.VpiTimeoutExpired;
			while (returnCode is ReturnCode.VpiTimeoutExpired or ReturnCode.ReceivedMessageIsFiltered && numberOfRetries > 0)
			{
				returnCode = MyPort.SendReceive(message, cStruct.sendTimeout, mailboxFilter, cStruct.receiveTimeout, out mailboxMessage);
				numberOfRetries--;
			}

			if (returnCode != ReturnCode.Nothing) return returnCode;

			int dataOffset;
			// The reply must echo the group PCMD at byte 4 and the low byte at byte 5. The data
			// then starts at byte 6, or at byte 7 after a length byte for 192–253.
			if (mailboxMessage.Message[4] == ppidRequestPcmd && mailboxMessage.Message[5] == ppidLowByte)
			{
				dataOffset = 6;
				if (ppidLowByte <= MaxSingleBytePpidNumber)
				{
					length = 1;
				}
				else if (ppidLowByte <= MaxTwoBytePpidNumber)
				{
					length = 2;
				}
				else if (ppidLowByte < FirstReservedPpidNumber)
				{
					dataOffset = 7;
					length = mailboxMessage.Message[6];
				}
				else
				{
					// PPIDs numbered 254 and above are reserved by J1587 and are not tabulated.
					return ReturnCode.InvalidFormatFromApciDb;
				}

				// This applies the same double bound check as ReadPid, against both the reported
				// length and the array length.
				if (dataOffset + length > mailboxMessage.Length || dataOffset + length > mailboxMessage.Message.Length)
					return ReturnCode.ReceivedMessageHasWrongLength;

				byte[] pData = new byte[length];
				Array.Copy(mailboxMessage.Message, dataOffset, pData, 0, length);

				return GetValueAccordingToFormat(new ConversionDefinition(pPPIDStruct), dValue, value, pData);
			}
			else
			{
				string errorCode = readType == ParameterHandler.NumOrStr.Numeric ? "M2022 C0001" : "M2023 C0001";
				log.Error("{0}:{1}:{2}", errorCode,
					mailboxMessage.Message.ElementAtOrDefault(4),
					mailboxMessage.Message.ElementAtOrDefault(5));
				return ReturnCode.InvalidResultFromApciPlus;
			}
		}

		/// <summary>
		/// Decodes reply bytes according to the database format. Table data fills the double array,
		/// string data is appended to the StringBuilder, and numeric data becomes one scaled double
		/// in dValue[0]. Each path writes only to the output that its format uses.
		/// </summary>
		internal static ReturnCode GetValueAccordingToFormat(ConversionDefinition def, double[] dValue, StringBuilder value, byte[] data)
		{
			// In table format, the length is followed by the raw data bytes
			if (def.Format == TableFormat)
			{
				// Slot 0 holds the byte count, so three data bytes need a dValue of at least four
				// elements.
				if (dValue.Length <= data.Length)
					return ReturnCode.ReceivedMessageHasWrongLength;

				dValue[0] = data.Length;
				for (int i = 0; i < data.Length; i++)
				{
					dValue[i + 1] = data[i];
				}

				return ReturnCode.Nothing;
			}

			// In string format, data is appended as Latin-1 text
			if (def.Format == StringFormat)
			{
				value.Append(data.ToLatin1String());

				return ReturnCode.Nothing;
			}

			// For other PPID formats (numeric), the return value is always converted to double
			switch (data.Length)
			{
				case 1:
					dValue[0] = (def.IsSigned ? unchecked((sbyte)data[0]) : data[0]);
					break;
				case 2:
					dValue[0] = def.IsSigned ? BitConverter.ToInt16(data, 0) : BitConverter.ToUInt16(data, 0);
					break;
				case 4:
					dValue[0] = def.IsSigned ? BitConverter.ToInt32(data, 0) : BitConverter.ToUInt32(data, 0);
					break;
				default:
					return ReturnCode.InvalidFormatFromApciDb;
			}

			// The scaling is ((raw + PreOffset) * Resolution) + Offset. For example, raw 200 with
			// PreOffset 0, Resolution 0.5 and Offset -40 gives 60. The reciprocal is taken only if
			// EqualityUtil allows it.
			dValue[0] += def.PreOffset;
			dValue[0] *= def.Resolution;
			dValue[0] += def.Offset;
			if (def.IsInverted && EqualityUtil.CanBeInverted(dValue[0])) dValue[0] = 1 / dValue[0];

			return ReturnCode.Nothing;
		}

		/// <summary>
		/// Validates a numeric or table PPID write, builds its payload and sends it. The order of
		/// the checks matters: the zero-resolution check must run before the payload is built,
		/// because ScaleValueForProgramming divides by SResolution.
		/// </summary>
		internal static ReturnCode ProgramNumericPpid(Port myPort, byte mid, PPIDStruct ppidStruct, byte numberOfBytes, double[] value, ref ComProps pComStruct)
		{
			if (myPort == null) return ReturnCode.SendErrFromPort;

			if (!Authorization.ENABLE_PROGRAM_NUMERIC_PPID) return ReturnCode.NotAuthorized;

			if (ppidStruct == null || value == null) return ReturnCode.ProgramPpidFunctionParametersNoCorrect;

			if (ppidStruct.SPPIDNumber >= FirstReservedPpidNumber)
				return ReturnCode.ProgramPpidFunctionParametersNoCorrect;

			if (EqualityUtil.IsRegardedAsZero(ppidStruct.SResolution))
				return ReturnCode.ProgramPpidFunctionParametersNoCorrect;

			if (ppidStruct.BFormat != NumericFormat && ppidStruct.BFormat != TableFormat)
				return ReturnCode.ProgramPpidFunctionParametersNoCorrect;

			byte[] data = BuildProgramPpidData(ppidStruct, mid, numberOfBytes, value);

			// An empty payload is how BuildProgramPpidData and GetNumericPpidData signal a width
			// or length that does not fit the PPID.
			if (data.Length == 0)
				return ReturnCode.ProgramPpidFunctionParametersNoCorrect;

			// This must use the same three conditions as GetNumericPpidData, except for the signed
			// check, and only for numeric format, which is the only path that builds that payload.
			// Otherwise the message format and the payload built there would not agree.
			var isLegacyOdometerProgramming = ppidStruct.BFormat == NumericFormat &&
				ppidStruct.SPPIDNumber == LegacyOdometerPpidNumber &&
				numberOfBytes == LegacyOdometerByteCount &&
				mid == LegacyOdometerMid;

			return SendProgramPpid(myPort, mid, ppidStruct.SPPIDNumber, data, pComStruct, isLegacyOdometerProgramming, "M2064 C0001");
		}

		/// <summary>
		/// Writes a string PPID. The declared length must match the Latin-1 byte count exactly and
		/// suit the PPID range. For example, PPID 200 accepts "ABC" with length 3, while PPID 100
		/// accepts only a single byte.
		/// </summary>
		internal static ReturnCode ProgramStringPpid(Port myPort, byte mid, PPIDStruct? ppidStruct, StringBuilder? value, byte length, ref ComProps pComStruct)
		{
			if (myPort == null) return ReturnCode.SendErrFromPort;

			if (!Authorization.ENABLE_PROGRAM_STRING_PPID) return ReturnCode.NotAuthorized;

			if (ppidStruct == null || value == null) return ReturnCode.ProgramPpidFunctionParametersNoCorrect;

			if (ppidStruct.SPPIDNumber >= FirstReservedPpidNumber ||
				ppidStruct.BFormat != StringFormat)
				return ReturnCode.ProgramPpidFunctionParametersNoCorrect;

			byte[] data = Encoding.Latin1.GetBytes(value.ToString());
			if (length != data.Length || !IsValidPpidLength(ppidStruct.SPPIDNumber, length))
				return ReturnCode.ProgramPpidFunctionParametersNoCorrect;

			return SendProgramPpid(myPort, mid, ppidStruct.SPPIDNumber, data, pComStruct, false, "M2065 C0001");
		}

		/// <summary>
		/// Numeric format scales value[0] and rounds it half to even, so 2.5 becomes 2. Table
		/// format copies numberOfBytes entries, which must all be present in value.
		/// </summary>
		private static byte[] BuildProgramPpidData(PPIDStruct ppidStruct, byte mid, byte numberOfBytes, double[] value)
		{
			if (ppidStruct.BFormat == NumericFormat)
			{
				if (value.Length == 0) return Array.Empty<byte>();

				double displayValue = ScaleValueForProgramming(ppidStruct, value[0]);

				return GetNumericPpidData(ppidStruct, mid, numberOfBytes, Math.Round(displayValue, MidpointRounding.ToEven));
			}

			if (numberOfBytes > value.Length ||
				!IsValidPpidLength(ppidStruct.SPPIDNumber, numberOfBytes))
				return Array.Empty<byte>();

			return BuildTablePpidData(numberOfBytes, value);
		}

		/// <summary>
		/// This undoes the read scaling: ((v - Offset) / Resolution) - PreOffset. With the example
		/// values from GetValueAccordingToFormat, 60 becomes (60 + 40) / 0.5 - 0 = 200. An inverted
		/// zero yields 0 instead of a division by zero.
		/// </summary>
		private static double ScaleValueForProgramming(PPIDStruct ppidStruct, double presentationValue)
		{
			if (ppidStruct.BInvert == 1)
			{
				if (EqualityUtil.IsRegardedAsZero(presentationValue))
					return 0;

				presentationValue = 1 / presentationValue;
			}

			presentationValue -= ppidStruct.SOffset;
			presentationValue /= ppidStruct.SResolution;
			presentationValue -= ppidStruct.SPreOffset;

			return presentationValue;
		}

		private static byte[] BuildTablePpidData(byte numberOfBytes, double[] value)
		{
			// In table format, data array must hold the content to be written to server controller
			byte[] data = new byte[numberOfBytes];
			// Each double is truncated to its integer part when it is cast to a byte.
			for (int i = 0; i < numberOfBytes; i++) data[i] = (byte)value[i];

			return data;
		}

		private static byte[] GetNumericPpidData(PPIDStruct ppidStruct, byte mid, byte numberOfBytes, double value)
		{
			// The odometer payload is a count byte 4, the 0xFF marker and the value's three low
			// bytes in low-to-high order. For example, 0x012345 gives 4, FF, 45, 23, 01. A signed
			// database entry falls through and gets an empty payload, which ProgramNumericPpid
			// rejects.
			if (ppidStruct.SPPIDNumber == LegacyOdometerPpidNumber &&
				numberOfBytes == LegacyOdometerByteCount &&
				mid == LegacyOdometerMid &&
				ppidStruct.BSigned == 0)
			{
				var odometerValue = (uint)value;
				return new[]
				{
					(byte)4,
					LegacyOdometerRequestMarker,
					(byte)odometerValue,
					(byte)(odometerValue >> 8),
					(byte)(odometerValue >> ThirdByteShift)
				};
			}

			bool validDataLength = IsValidPpidLength(ppidStruct.SPPIDNumber, numberOfBytes);
			// IsValidPpidLength allows 1–13 bytes from 192 upward, but a numeric value can only be
			// encoded in 1, 2 or 4 bytes, so this narrows that range.
			bool reservedMultiByte = ppidStruct.SPPIDNumber >= FirstVariableLengthPpidNumber &&
				numberOfBytes != 1 &&
				numberOfBytes != TwoByteWidth &&
				numberOfBytes != FourByteWidth;

			if (!validDataLength || reservedMultiByte)
				return Array.Empty<byte>();

			return numberOfBytes switch
			{
				1 => ppidStruct.BSigned == 1
					? new[] { unchecked((byte)(sbyte)value) }
					: new[] { (byte)value },
				2 => ppidStruct.BSigned == 1
					? BitConverter.GetBytes((short)value)
					: BitConverter.GetBytes((ushort)value),
				4 => ppidStruct.BSigned == 1
					? BitConverter.GetBytes((int)value)
					: BitConverter.GetBytes((uint)value),
				_ => Array.Empty<byte>()
			};
		}

		/// <summary>
		/// The length rules are: exactly 1 byte up to 127, exactly 2 bytes for 128–191, and 1–13
		/// bytes for 192–253. For example, 150 with 2 is valid, 150 with 1 is not, and 254 or above
		/// is never valid.
		/// </summary>
		private static bool IsValidPpidLength(short ppidNumber, byte length)
		{
			bool singleByte = ppidNumber <= MaxSingleBytePpidNumber &&
				length == 1;
			bool twoByte = ppidNumber > MaxSingleBytePpidNumber &&
				ppidNumber <= MaxTwoBytePpidNumber &&
				length == TwoByteWidth;
			bool variableLength = ppidNumber >= FirstVariableLengthPpidNumber &&
				ppidNumber < FirstReservedPpidNumber &&
				length is >= 1 and <= MaxVariableDataLength;

			return singleByte || twoByte || variableLength;
		}

		private static ReturnCode SendProgramPpid(
			Port myPort,
			byte mid,
			short ppidNumber,
			byte[] data,
			ComProps comProps,
			bool isLegacyOdometerProgramming,
			string logCode)
		{
			// Variable-length PPIDs get a count byte prepended. The odometer payload already
			// starts with its own count byte, so it is left as it is.
			if (!isLegacyOdometerProgramming && ppidNumber >= FirstVariableLengthPpidNumber)
				data = PrependDataLength(data);

			var sendMessage = BuildProgramPpidMessage(mid, ppidNumber, data, isLegacyOdometerProgramming);
			var filterStructs = BuildProgramPpidFilters(mid, isLegacyOdometerProgramming);

			var returnCode = SendProgramPpidMessage(
				myPort,
				sendMessage,
				filterStructs,
				comProps,
				out var mailboxMessage);

			if (returnCode != ReturnCode.Nothing || mailboxMessage == null)
				return returnCode;

			return EvaluateProgramPpidResponse(mailboxMessage, sendMessage, isLegacyOdometerProgramming, logCode);
		}

		/// <summary>
		/// Two filters let either kind of answer through. The first catches the positive reply,
		/// which is PCMD 9 normally or 212/250 for the odometer. The second catches PCMD 226. The
		/// projection to .filter gives the multi-filter SendReceive overload its raw filter
		/// structs.
		/// </summary>
		private static MailboxFilter.Filter[] BuildProgramPpidFilters(byte mid, bool isLegacyOdometerProgramming)
		{
			return new[]
				{
					new MailboxFilter(
						mid,
						Defines.BID_ACTECU,
						Defines.PCMD_TESTER,
						isLegacyOdometerProgramming ? (ushort)212 : (ushort)9,
						isLegacyOdometerProgramming
							? (ushort)LegacyOdometerPpidNumber
							: (ushort)9999),
					new MailboxFilter(
						mid,
						Defines.BID_ACTECU,
						Defines.PCMD_TESTER,
						226,
						9999),
				}
				.Select(filter => filter.filter)
				.ToArray();
		}

		private static ReturnCode SendProgramPpidMessage(
			Port myPort,
			J1587SendMessage sendMessage,
			MailboxFilter.Filter[] filterStructs,
			ComProps comProps,
			out J1587ReceiveMessage? mailboxMessage)
		{
			var cStruct = comProps;
			// Attempts are counted as in the read paths: retries plus one, with 0xFF left as it
			// is.
			if (cStruct.numberOfRetries != 0xFF) cStruct.numberOfRetries++;

			var returnCode = ReturnCode.VpiTimeoutExpired;
			mailboxMessage = null;
			for (byte numberOfRetries = cStruct.numberOfRetries;
				(returnCode == ReturnCode.VpiTimeoutExpired || returnCode == ReturnCode.ReceivedMessageIsFiltered) &&
				numberOfRetries > 0;
				numberOfRetries--)
			{
				returnCode = myPort.SendReceive(
					sendMessage,
					cStruct.sendTimeout,
					filterStructs,
					(byte)filterStructs.Length,
					cStruct.receiveTimeout,
					out mailboxMessage);
			}

			return returnCode;
		}

		private static ReturnCode EvaluateProgramPpidResponse(
			J1587ReceiveMessage mailboxMessage,
			J1587SendMessage sendMessage,
			bool isLegacyOdometerProgramming,
			string logCode)
		{
			// A standard acknowledgement is exactly 5 bytes and an odometer one exactly 11 bytes.
			// Any other length is rejected before any index is read.
			if (mailboxMessage.Length != (isLegacyOdometerProgramming ? LegacyOdometerAckLength : StandardAckLength))
				return ReturnCode.ReceivedMessageHasWrongLength;

			if (isLegacyOdometerProgramming)
			{
				return IsLegacyOdometerAckValid(mailboxMessage, sendMessage)
					? ReturnCode.Nothing
					: ReturnCode.ReceivedMessageHasNegativeAck;
			}

			// Byte 4 of the reply is its PCMD. 9 means accepted, 226 means the controller refused,
			// and anything else is logged under the caller's code.
			return mailboxMessage.Message[4] switch
			{
				9 => ReturnCode.Nothing,
				226 => ReturnCode.NokFromServer,
				_ => LogUnexpectedProgramPpidResponse(logCode, mailboxMessage.Message[4])
			};
		}

		/// <summary>
		/// For example, [A, B, C] becomes [3, A, B, C]. The validated lengths stay within 13 bytes,
		/// so the count fits in one byte.
		/// </summary>
		private static byte[] PrependDataLength(byte[] data)
		{
			byte[] lengthPrependedData = new byte[data.Length + 1];
			lengthPrependedData[0] = (byte)data.Length;
			Array.Copy(data, 0, lengthPrependedData, 1, data.Length);

			return lengthPrependedData;
		}

		private static J1587SendMessage BuildProgramPpidMessage(byte mid, short ppidNumber, byte[] data, bool isLegacyOdometerProgramming)
		{
			// Twice three gives the six header bytes at indices 0–5, and the payload follows at
			// DataIndex. For example, PPID 200 with "ABC" produces tester, BID, MID, 6, 105, 200,
			// 3, A, B, C.
			byte[] request = new byte[ProgramPpidLengthOverhead * 3 + data.Length];

			request[0] = Defines.PCMD_TESTER;
			request[1] = Defines.BID_ACTECU;
			request[MidIndex] = mid;
			// The length byte counts what follows it. Normally that is the PCMD, the PPID byte and
			// the data. For the odometer it is a fixed 7: 212, 250 and the five payload bytes.
			request[LengthIndex] = isLegacyOdometerProgramming ? LegacyOdometerRequestLength : (byte)(data.Length + ProgramPpidLengthOverhead);
			request[PcmdIndex] = isLegacyOdometerProgramming ? (byte)212 : (byte)105;
			// Only the low byte of the PPID is sent. Callers have already rejected numbers of 254
			// and above, so values 0–253 fit without loss.
			request[PpidNumberIndex] = isLegacyOdometerProgramming ? (byte)LegacyOdometerPpidNumber : (byte)ppidNumber;

			Array.Copy(data, 0, request, DataIndex, data.Length);

			return new J1587SendMessage(request, 1);
		}

		private static bool IsLegacyOdometerAckValid(J1587ReceiveMessage mailboxMessage, J1587SendMessage sendMessage)
		{
			// An odometer acknowledgement must carry PCMD 212 and the 0xFE marker at index 7.
			// Indices 8–10 must repeat the three value bytes sent at the same positions in the
			// request.
			if (mailboxMessage.Message[PcmdIndex] != 212 ||
				mailboxMessage.Message[LegacyOdometerMarkerIndex] != LegacyOdometerAckMarker)
				return false;

			for (int i = 0; i < LegacyOdometerByteCount; i++)
			{
				if (mailboxMessage.Message[LegacyOdometerDataIndex + i] != sendMessage.MessageData[LegacyOdometerDataIndex + i])
					return false;
			}

			return true;
		}

		/// <summary>
		/// Logs the unexpected reply PCMD under the caller's code and reports the reply as invalid.
		/// </summary>
		private static ReturnCode LogUnexpectedProgramPpidResponse(string logCode, byte pcmd)
		{
			log.Error("{0}:{1}", logCode, pcmd);

			return ReturnCode.InvalidResultFromApciPlus;
		}
	}
}
