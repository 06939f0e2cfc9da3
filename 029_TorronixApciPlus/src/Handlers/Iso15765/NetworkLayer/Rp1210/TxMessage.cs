/*
 * Builds the byte frame handed to the RP1210 adapter for an ISO 15765 send. It keeps the message
 * type and AI so FrameHandler can raise an error confirm if the send fails. The main constructor
 * maps the AI to a CAN id and address extension through the converter and lays out a 6-byte header
 * ahead of the payload; the priority constructor prefixes a single byte.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Handlers.Common.RP1210;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.NetworkLayer.Rp1210
{
	internal class TxMessage : Rp1210TxMsg
	{
		private byte[] msg;
		public MessageType MessageType { get; private set; }
		public AI Ai { get; private set; }

		public TxMessage(MessageType messageType, AI ai, byte[] messageData, uint length)
			: this(messageType, ai, messageData, length, Iso15765NetworkLayerSettings.Default.AddressConverter)
		{
		}

		/// <summary>
		/// Byte 0 is 0x04 when the AI uses an address extension, else 0x01. Bytes 1-4 are the CAN
		/// id in reverse of Identifier.ToArray order, byte 5 is the address extension, and then
		/// come length payload bytes, e.g. length 3 gives 9 bytes. messageData must hold at least
		/// length bytes.
		/// </summary>
		public TxMessage(MessageType messageType, AI ai, byte[] messageData, uint length, IIso15765AddressConverter converter)
		{
			MessageType = messageType;
			Ai = ai;

			msg = new byte[6 + length];
			msg[0] = (byte)(ai.IsExtensionUsed ? 0x04 : 0x01);
			byte[] canId;
			byte ae;
			CreateAddressing(converter, messageType, ai, out canId, out ae);
			for (int i = 0; i < 4; i++)
			{
				msg[1 + i] = canId[3 - i];
			}

			msg[5] = ae;

			for (int i = 0; i < length; i++)
			{
				msg[6 + i] = messageData[i];
			}
		}

		/// <summary>
		/// MessageType and Ai keep their default values with this constructor.
		/// </summary>
		public TxMessage(byte priority, byte[] message)
		{
			var temp = new List<byte> { priority };
			temp.AddRange(message);
			msg = temp.ToArray();
		}

		/// <summary>
		/// Only the first address extension is used, and 0 when there is none. An AI the converter
		/// cannot map throws ArgumentException.
		/// </summary>
		private static void CreateAddressing(IIso15765AddressConverter converter, MessageType messageType, AI ai, out byte[] canId, out byte ae)
		{
			Identifier identifier;
			byte[] addressExtensions;
			if (!converter.TryGetCanIdFromAI(messageType, ai, out identifier, out addressExtensions))
			{
				throw new ArgumentException("The AI cannot be mapped to a CAN identifier.", "ai");
			}
			canId = identifier.ToArray();
			ae = addressExtensions.Length != 0 ? addressExtensions[0] : (byte)0;
		}

		public override byte[] Rp1210Data
		{
			get
			{
				return msg;
			}
		}

		public override int Size
		{
			get
			{
				return (short)msg.Length;
			}
		}
	}
}
