/*
 * Computes a millisecond timeout that grows linearly with a software's total uncompressed size,
 * capped at uint.MaxValue.
 */
using System;

namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload
{
	public class LinearTimeoutExpressionMs
	{
		internal LinearTimeoutExpressionMs()
		{
		}

		public double Offset { get; set; }

		public double Gradient { get; set; }

		public uint GetMaximum(ISoftware software)
		{
			// An Offset of uint.MaxValue means no limit, whatever the size. A negative Offset
			// makes Convert.ToUInt64 throw an OverflowException.
			if (Convert.ToUInt64(this.Offset) == uint.MaxValue)
			{
				return uint.MaxValue;
			}

			if (software == null)
			{
				return uint.MaxValue;
			}

			// For example, a Gradient of 0.5, a size of 1000 and an Offset of 200 give 700. Any
			// fractional part is dropped by the uint cast.
			double maximumTimeout = (this.Gradient * software.TotalUncompressedSize) + this.Offset;
			if (maximumTimeout > uint.MaxValue)
			{
				return uint.MaxValue;
			}

			return (uint)maximumTimeout;
		}
	}
}
