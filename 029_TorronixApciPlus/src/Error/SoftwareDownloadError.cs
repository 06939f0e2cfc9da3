/*
 * Defines exceptions for software download failures. Two of them carry a data block's start
 * address, one also carries its original size, and both build their messages from these numbers.
 * The third carries the software and node involved, with a message supplied by the caller. Their
 * constructors are internal.
 */
namespace Torronix.ApciPlus.Error
{
	using System;
	using System.Globalization;
	using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
	using Torronix.ApciPlus.Architecture.Entities;

	public class DataBlockOriginalSizeNotFoundException : Exception
	{
		public uint MissingStartAddress { get; private set; }

		internal DataBlockOriginalSizeNotFoundException(uint missingStartAddress) : base(CreateMessage(missingStartAddress))
		{
			this.MissingStartAddress = missingStartAddress;
		}

		private static string CreateMessage(uint address)
		{
			// x8 writes eight lowercase hex digits with leading zeros, so address 0x1A00 appears
			// as 0x00001a00.
			return string.Format(CultureInfo.InvariantCulture, "Data block original size with start address 0x{0:x8} not found.", new object[] { address });
		}
	}

	public class DataBlockNotFoundInDataException : Exception
	{
		public uint RedundantStartAddress { get; private set; }

		public long OriginalSize { get; private set; }

		internal DataBlockNotFoundInDataException(uint missingStartAddress, long originalSize) : base(CreateMessage(missingStartAddress, originalSize))
		{
			// The missingStartAddress argument is stored in RedundantStartAddress.
			this.RedundantStartAddress = missingStartAddress;
			this.OriginalSize = originalSize;
		}

		private static string CreateMessage(uint address, long originalSize)
		{
			// The size uses the same x8 format but has no 0x prefix, so a size of 4096 appears as
			// 00001000.
			return string.Format(CultureInfo.InvariantCulture, "Data block original size with start address 0x{0:x8} and original size {1:x8} not found in data.", new object[]
			{
				address,
				originalSize
			});
		}
	}

	public class ZeroSizeSoftwareException : Exception
	{
		internal ZeroSizeSoftwareException(string message, ISoftware software, INode node) : base(message)
		{
			this.Software = software;
			this.Node = node;
		}

		public INode Node { get; private set; }

		public ISoftware Software { get; private set; }
	}
}
