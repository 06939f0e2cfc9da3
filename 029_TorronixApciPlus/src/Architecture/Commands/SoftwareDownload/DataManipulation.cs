using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload
{
	using static System.Linq.Enumerable;

	/// <summary>
	/// Base class for <see cref="DataManipulation"/> and <see cref="BinaryContent"/>
	/// </summary>
	public class DataManipulationBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DataManipulationBase"/> class.
		/// </summary>
		/// <param name="compressionMethod">Compression method</param>
		/// <param name="encryptionMethod">Encryption method</param>
		public DataManipulationBase(byte compressionMethod, byte encryptionMethod)
		{
			// Packs compression into the high nibble and encryption into the low nibble, for
			// example 1 and 2 give 0x12. Bits above the low four in encryptionMethod spill into
			// the compression nibble, and compression bits above four are lost.
			this.DataFormatIdentifier = (byte)((compressionMethod << 4) | encryptionMethod);
		}

		/// <summary>
		/// Gets or sets the data format identifier for this <see cref="DataManipulationBase"/> instance
		/// <para>An additional 1-byte parameter is not available.</para>
		/// </summary>
		internal byte DataFormatIdentifier { get; private set; }

		/// <summary>
		/// Gets the compression method
		/// </summary>
		public byte CompressionMethod => (byte)(this.DataFormatIdentifier >> 4);

		/// <summary>
		/// Gets the encryption method
		/// </summary>
		public byte EncryptionMethod => (byte)(this.DataFormatIdentifier & 0x0F);

	}

	/// <summary>
	/// Describes how the data is stored in the container data (input to this), i.e. how to unpack it from the image of the data in the .ZIP file
	/// </summary>
	/// Multiple uses:
	/// 1. Defines what redundant data that has been removed from the output, to save space in the output
	/// 2. Defines the data container sizes relative the uncompressed data after decompression, so that the ECU can reserve the correct amount of memory 
	/// for the data in the download container (download container input data is not the same size as the reassembled data)
	public class DataManipulation : DataManipulationBase, IEnumerable<KeyValuePair<uint, long>>
	{
		/// <summary>
		/// Maps a block start address to its size after decompression. Each address may appear only
		/// once.
		/// </summary>
		private Dictionary<uint, long> blockInfos = new Dictionary<uint, long>();

		/// <summary>
		/// Initializes a new instance of the <see cref="DataManipulation"/> class.
		/// </summary>
		/// <param name="compressionMethod">Compression method</param>
		/// <param name="encryptionMethod">Encryption method</param>
		public DataManipulation(byte compressionMethod, byte encryptionMethod) : base(compressionMethod, encryptionMethod)
		{
		}

		/// <summary>
		/// Gets the size of output data when decompressed
		/// </summary>
		/// <param name="blockStartAddress">Block start address</param>
		public long this[uint startAddress] => this.blockInfos[startAddress];

		/// <summary>
		/// Gets the number of blocks stored
		/// </summary>
		public int Count => this.blockInfos.Count;

		/// <summary>
		/// Check if block start address exists
		/// </summary>
		/// <param name="startAddress">Block start address</param>
		/// <returns>Returns true if block exists</returns>
		public bool ContainsAddress(uint startAddress)
		{
			// Lets callers test for an address before the indexer, which throws
			// KeyNotFoundException for an unknown address.
			return this.blockInfos.ContainsKey(startAddress);
		}

		/// <summary>
		/// Add size of the output of the data manipulation for a certain block
		/// </summary>
		/// <param name="blockStartAddress">Block start address</param>
		/// <param name="originalSize">Size of output</param>
		public void AddBlockInfo(uint startAddress, long originalSize)
		{
			// Dictionary.Add throws ArgumentException when the address is already present.
			this.blockInfos.Add(startAddress, originalSize);
		}

		/// <summary>
		/// Allow foreach on instances of this type
		/// </summary>
		/// <returns>Enumerator</returns>
		public IEnumerator<KeyValuePair<uint, long>> GetEnumerator()
		{
			// Enumeration order follows the dictionary and is not sorted by address.
			return this.blockInfos.GetEnumerator();
		}

		/// <summary>
		/// Internal helper to allow foreach on instances of this type
		/// </summary>
		/// <returns>Enumerator</returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			// Non-generic enumeration goes through the same dictionary enumerator.
			return this.GetEnumerator();
		}

		/// <summary>
		/// Total size required when decompressing all used blocks
		/// </summary>
		internal long TotalOriginalSize => this.blockInfos.Select(b => b.Value).Sum();
	}
}
