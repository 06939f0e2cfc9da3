using System.Collections.Generic;

namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload
{
	/// <summary>
	/// See <see cref="DataManipulationEntry"/>
	/// </summary>
	public class DataManipulationEntry
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DataManipulationEntry"/> class.
		/// </summary>
		/// <param name="startAddress">Block start address</param>
		/// <param name="originalSize">Size of output</param>
		public DataManipulationEntry(uint startAddress, long originalSize)
		{
			// Holds the values as given, with no check on the size.
			this.StartAddress = startAddress;
			this.OriginalSize = originalSize;
		}

		/// <summary>
		/// Gets the block start address
		/// </summary>
		public uint StartAddress { get; }

		/// <summary>
		/// Gets the size of output data when decompressed
		/// </summary>
		public long OriginalSize { get; }
	}

	/// <summary>
	/// Data parameters used to decompress data in the ECU
	/// </summary>
	public class BinaryContent : DataManipulationBase
	{
		/// <summary>
		/// Keys are block names stored in upper case, so names differing only in case collide, and
		/// adding such a name throws.
		/// </summary>
		private readonly Dictionary<string, DataManipulationEntry> blockInfos = new Dictionary<string, DataManipulationEntry>();

		/// <summary>
		/// Initializes a new instance of the <see cref="BinaryContent"/> class.
		/// </summary>
		/// <param name="compressionMethod">Compression method</param>
		/// <param name="encryptionMethod">Encryption method</param>
		public BinaryContent(byte compressionMethod, byte encryptionMethod) : base(compressionMethod, encryptionMethod)
		{
		}

		/// <summary>
		/// Creates an instance of type.
		/// </summary>
		/// <param name="dataManipulation">Data manipulation container</param>
		public static explicit operator BinaryContent(DataManipulation dataManipulation)
		{
			// Copies the nibble-packed format and every block. Each block gets a generated name,
			// and since addresses are unique in the source, the names do not collide.
			var conv = new BinaryContent(dataManipulation.CompressionMethod, dataManipulation.EncryptionMethod);
			foreach (var item in dataManipulation)
			{
				conv.AddBlockInfo(item.Key, item.Value);
			}
			return conv;
		}

		/// <summary>
		/// Add size of the output of the data manipulation for a certain block
		/// </summary>
		/// <param name="blockName">Block name</param>
		/// <param name="startAddress">Block start address</param>
		/// <param name="originalSize">Size of output</param>
		public void AddBlockInfo(string name, uint startAddress, long originalSize)
		{
			// ToUpper uses the current culture, and a null name throws.
			this.blockInfos.Add(name.ToUpper(), new DataManipulationEntry(startAddress, originalSize));
		}

		/// <summary>
		/// Add size of the output of the data manipulation for a certain block, generates a name
		/// </summary>
		/// <param name="startAddress">Block start address</param>
		/// <param name="originalSize">Size of output</param>
		public void AddBlockInfo(uint startAddress, long originalSize)
		{
			// Used by the explicit conversion to name a block after its address.
			this.AddBlockInfo(CreateEntryName(startAddress), startAddress, originalSize);
		}

		public static string CreateEntryName(uint startAddress)
		{
			// Sixteen hex digits, zero padded, for example 0x1000 becomes "0x0000000000001000".
			return $"0x{startAddress:X16}";
		}

		/// <summary>
		/// Gets the collection of blocks and the size of output data when decompressed
		/// </summary>
		public IReadOnlyDictionary<string, DataManipulationEntry> Blocks => this.blockInfos;

	}
}
