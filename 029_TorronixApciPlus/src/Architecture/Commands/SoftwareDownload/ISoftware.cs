/*
 * Holds software content for download. It can be loaded from hex data, a hex stream or a raw
 * binary stream at a start address, and AddBinaryBlock adds further binary input. The Load
 * overloads step up from the plain input to adding compression and encryption methods with an
 * uncompressed size, then memory identifier, signature, save flag and module type. After loading,
 * MoveFirst, MoveNext and Read walk the content as a cursor. MoveNext returns a bool, and Read
 * takes a byte limit and may return null.
 */
using System.IO;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;

public interface ISoftware : IDisposable
{
	void Clear();
	/// <summary>
	/// Hex input is placed using an address offset, unlike the stream overloads, which take a start
	/// address instead.
	/// </summary>
	void Load(IHexData hexData, uint addressOffset);
	void Load(IHexData hexData, uint addressOffset,
		byte compressionMethod, byte encryptionMethod,
		long uncompressedSize);
	void Load(IHexData hexData, uint addressOffset,
		byte compressionMethod, byte encryptionMethod, long uncompressedSize,
		byte memoryIdentifier, byte[]? signature, byte saveSignature,
		ModuleType moduleType);
	/// <summary>
	/// This overload bundles compression and encryption into one DataManipulation value instead of
	/// two bytes and a size.
	/// </summary>
	void Load(IHexData hexData, uint addressOffset, DataManipulation dataManipulation,
		byte memoryIdentifier, byte[]? signature, byte saveSignature, ModuleType moduleType);
	/// <summary>
	/// Here the hex arrives as a raw stream, with its RecordType given alongside.
	/// </summary>
	void Load(RecordType recordType, Stream hexStream, uint addressOffset,
		DataManipulation dataManipulation,
		byte memoryIdentifier, byte[]? signature, byte saveSignature,
		ModuleType moduleType);

	void Load(uint startAddress, Stream stream);
	void Load(uint startAddress, Stream stream,
		byte compressionMethod, byte encryptionMethod,
		long uncompressedSize);
	void Load(uint startAddress, Stream stream,
		byte compressionMethod, byte encryptionMethod, long uncompressedSize,
		byte memoryIdentifier, byte[]? signature, byte saveSignature,
		ModuleType moduleType);
	/// <summary>
	/// AddBinaryBlock takes the same inputs as the first two stream loads.
	/// </summary>
	void AddBinaryBlock(uint startAddress, Stream stream);
	void AddBinaryBlock(uint startAddress, Stream stream,
		byte compressionMethod, byte encryptionMethod,
		long uncompressedSize);

	ComponentProgrammingTimeouts ComponentProgrammingTimeouts { get; }
	byte MemoryIdentifier { get; set; }
	/// <summary>
	/// Signature is nullable, and SaveSignature is a byte, not a bool.
	/// </summary>
	byte[]? Signature { get; set; }
	byte SaveSignature { get; set; }
	ModuleType ModuleType { get; set; }

	byte[]? Read(int maxNoOfBytes);
	bool MoveNext();
	void MoveFirst();

	/// <summary>
	/// The Total sizes sit beside the plain Size and UncompressedSize, so each pair can hold a
	/// different value.
	/// </summary>
	long TotalSize { get; }
	long TotalUncompressedSize { get; }
	byte CompressionMethod { get; }
	byte EncryptionMethod { get; }
	long Size { get; }
	long UncompressedSize { get; }
	uint StartAddress { get; }
	uint LowAddress { get; }
	uint HighAddress { get; }
}
