/*
 * Parses one frame read from the RP1210 adapter into an ISO 15765 indication: a timestamp, an
 * optional echo flag, the indication status, the AI and a payload that depends on the status.
 * FrameHandler builds one for each received frame and uses IsValid and the properties to choose
 * which event to raise. A frame too short for the header, or one whose CAN id and address
 * extension the converter cannot map to an AI, is marked invalid instead of throwing.
 */
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Handlers.Common.RP1210;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Utilities;
using System;
using System.Text;
using Result = Torronix.ApciPlus.Communication.Iso15765.NetworkLayer.Result;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.Rp1210
{
	internal class RxMsg : Rp1210RxMsg
	{
		private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(RxMsg)));
		public Result? Result { get; private set; }
		public AI AI { get; private set; }

		public ushort? FFLength { get; private set; }

		public byte[] Data { get; private set; }
		public Iso15765IndicationStatus IndicationStatus { get; private set; }

		public RxMsg(byte[] msg, short size, bool isEchoOn, int timestampweight)
			: this(msg, size, isEchoOn, timestampweight, Iso15765NetworkLayerSettings.Default.AddressConverter)
		{
		}

		public RxMsg(byte[] msg, short size, bool isEchoOn, int timestampweight, IIso15765AddressConverter converter)
			: base(timestampweight)
		{
			// A null buffer or zero size is invalid and sets no error message.
			if (msg == null || size == 0)
			{
				isValid = false;
				return;
			}

			// The header needs 11 bytes, or 12 with echo on. The smaller of buffer length and size
			// is checked, so a size larger than the buffer cannot pass.
			if (Math.Min(msg.Length, size) < 11 + (isEchoOn ? 1 : 0))
			{
				isValid = false;
				errorMessage = MessageTooShort((short)Math.Min(msg.Length, size));
				return;
			}

			int index = 0;

			// The timestamp is 4 bytes big-endian, e.g. 00 00 01 02 gives 258.
			TimeStamp = (UInt32)(msg[index++] << 24);
			TimeStamp = (UInt32)(TimeStamp | msg[index++] << 16);
			TimeStamp = (UInt32)(TimeStamp | msg[index++] << 8);
			TimeStamp = (UInt32)(TimeStamp | msg[index++]);
			// The echo byte is present only when echo is on. It is consumed then, and marks an
			// echo only when it equals 1.
			isEcho = (isEchoOn && (msg[index++] == 1));

			IndicationStatus = (Iso15765IndicationStatus)msg[index++];

			CanType canType = (CanType)msg[index++];
			byte[] canId = new byte[4];

			for (int i = 0; i < 4; i++)
			{
				canId[i] = msg[index++];
			}

			byte firstElement;

			switch (canType)
			{
				//In case of standard type canId form is: 000000 000 0 - content is on top of two bytes
				case CanType.StandardCan:
				case CanType.StandardCanIso15765Extended:
					firstElement = 2; //Cutting bytes starts from begin of second element
					break;

				//In case of extended type rp1210 canId form is: 000 0000000000000000 0000000 - content is in middle of all elements
				case CanType.ExtendedCan:
				case CanType.ExtendedCanIso15765Extended:
				case CanType.MixedCanIso15765:
					firstElement = 0; //Cutting bytes starts from begin of first element
					break;
				default:
					// An unknown CAN type throws instead of marking the frame invalid.
					throw new ArgumentOutOfRangeException();
			}

			Identifier id;
			GetIdentifier((byte)canType, canId, (byte)canId.Length, firstElement, out id);

			// After this byte, index is 11, or 12 with echo on, which is the full header.
			byte ae = msg[index++];

			AI ai;
			if (!converter.TryGetAIFromCanId(id, new[] { ae }, out ai))
			{
				errorMessage = String.Format("Illegal CAN Identifier: {0}", id);
				isValid = false;
				return;
			}

			AI = ai;

			// Reset so that only the field matching the status is set below. Any other status sets
			// none of them and the frame still counts as valid.
			Data = null;
			Result = null;
			FFLength = null;

			switch (IndicationStatus)
			{
				case Iso15765IndicationStatus.ActualMessage:
					// The payload is everything after the header, e.g. size 15 with echo off gives
					// 4 data bytes.
					ushort length = (ushort) (size - index);
					Data = new byte[length];

					Array.Copy(msg, index, Data, 0, Data.Length);
					break;

				case Iso15765IndicationStatus.Confirm:
					// The result is the first byte after the header.
					Result = (Result)msg[index];
					break;

				case Iso15765IndicationStatus.FirstFrame:
					// FFLength is the count of bytes after the header, not a value read from them.
					// The header check above keeps size - index from going negative, so FFLength
					// is always set and the Ensure below holds.
					if (size - index == 0)
					{
						FFLength = 0;
					}
					else
					{
						if (size > index)
						{
							FFLength = (ushort)(size - index);
						}
					}
					break;

				case Iso15765IndicationStatus.RxErrorIndication:
					Result = (Result)msg[index];
					break;
			}

			isValid = true;
			errorMessage = null;

			Check.Ensure(log, IndicationStatus == Iso15765IndicationStatus.Confirm ? Result.HasValue : true,
				"Result must be set for Confirm");
			Check.Ensure(log, IndicationStatus == Iso15765IndicationStatus.FirstFrame ? FFLength.HasValue : true,
				"FFLength must be set for FirstFrame indication");
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(IndicationStatus);
			sb.Append(' ');
			// The result appears only for statuses that set it.
			if (Result != null)
			{
				sb.Append(Result.Value);
				sb.Append(' ');
			}
			sb.Append(AI);
			sb.Append(' ');
			sb.Append(FormattedArray<byte>.Format("{0:X2}", ",", Data));
			return sb.ToString();
		}
	}
}
