/*
 * Represents a three-byte trailer DTC, built from separate bytes or from the low 24 bits of a
 * uint, with hex formatting and value equality over all three bytes. The two generic parameter
 * classes carry raw parameter bytes, and the request side turns them into a message that starts
 * with the service identifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer
{
	[Serializable]
	public struct TrailerDtc
	{
		public readonly byte HighByte;
		public readonly byte MiddleByte;
		internal readonly byte LowByte;

		public TrailerDtc(byte highByte, byte middleByte, byte failureTypeByte)
		{
			this.HighByte = highByte;
			this.MiddleByte = middleByte;
			this.LowByte = failureTypeByte;
		}

		/// <summary>
		/// Shifts pick out each byte, and the byte casts drop any higher bits, so 0x12345678 gives
		/// High 0x34, Middle 0x56 and Low 0x78.
		/// </summary>
		public TrailerDtc(uint dtc)
		{
			HighByte = (byte)(dtc >> 16);
			MiddleByte = (byte)(dtc >> 8);
			LowByte = (byte)(dtc);
		}

		public byte FailureType 
		{
			get { return LowByte; }
		}

		public override string ToString()
		{
			return "0x" + ToUnprefixedHexString();
		}

		internal string ToUnprefixedHexString()
		{
			// Lowercase, two digits per byte with zero padding, so bytes 0x0A, 0x00 and 0xFF give
			// "0a00ff".
			return $"{HighByte:x2}{MiddleByte:x2}{LowByte:x2}";
		}

		public override bool Equals(object obj)
		{
			if (obj is TrailerDtc)
			{
				var trailerDtcObj = (TrailerDtc)obj;

				return (HighByte == trailerDtcObj.HighByte) &&
					(MiddleByte == trailerDtcObj.MiddleByte) &&
					(LowByte == trailerDtcObj.LowByte);
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Multiplying by 397 before each XOR makes the result depend on byte order, so
			// swapping two bytes usually changes the hash.
			return ((HighByte.GetHashCode() * 397) ^ MiddleByte.GetHashCode()) * 397 ^ LowByte.GetHashCode();
		}
	}

	public class GenericConfirmParams : BaseConfirmParams
	{
		public byte[] Parameters;

		public GenericConfirmParams(AI ai, byte si, Result result, byte? subFunction) : base(ai, si, result, subFunction)
		{
		}
	};

	public class GenericRequestParams : BaseRequestParams
	{
		public byte[] Parameters;

		public override byte[] GetMessage(byte SI)
		{
			List<byte> message = new List<byte>();
			message.Add(SI);
			// Null Parameters is allowed and produces a one-byte message that holds only SI.
			if (this.Parameters != null)
			{
				message.AddRange(this.Parameters);
			}
			return message.ToArray();
		}
	}
}
