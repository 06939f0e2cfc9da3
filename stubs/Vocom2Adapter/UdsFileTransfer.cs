// Part of the Vocom2Adapter stand-in (see Program.cs): file transfer on the simulated UDS unit (ISO 14229
// RequestFileTransfer 0x38 to add or replace a file, TransferData 0x36, RequestTransferExit 0x37). The unit keeps
// each file it receives and, when the transfer ends, prints its path, size and SHA-256.
using System.Buffers.Binary;
using System.Security.Cryptography;
using System.Text;

namespace Vocom2Adapter;

public sealed partial class UdsUnit
{
    private const byte WrongBlockSequenceCounter = 0x73, UploadDownloadNotAccepted = 0x70;
    private const ushort MaxBlockLength = 0x0402;

    private string? transferPath;
    private List<byte>? transferData;
    private byte blockCounter;

    /// <summary>The files the unit holds, by path.</summary>
    public Dictionary<string, byte[]> Files { get; } = new();

    partial void AddFileTransfer(Dictionary<byte, Func<byte[], byte[]>> services)
    {
        services[0x38] = RequestFileTransfer;
        services[0x36] = TransferData;
        services[0x37] = RequestTransferExit;
    }

    /// <summary>modeOfOperation (1 add, 3 replace), path length, path, dataFormatIdentifier, size length, sizes.</summary>
    private byte[] RequestFileTransfer(byte[] request)
    {
        if (request.Length < 4 || request.Length < 4 + BinaryPrimitives.ReadUInt16BigEndian(request.AsSpan(2))) return Negative(request[0], IncorrectLength);
        if (request[1] is not (1 or 3)) return Negative(request[0], RequestOutOfRange);
        if (Session == 1) return Negative(request[0], UploadDownloadNotAccepted);
        transferPath = Encoding.Latin1.GetString(request, 4, BinaryPrimitives.ReadUInt16BigEndian(request.AsSpan(2)));
        transferData = new List<byte>();
        blockCounter = 1;
        // lengthFormatIdentifier 2, maxNumberOfBlockLength (service id and counter included), dataFormatIdentifier 0.
        return [0x78, request[1], 2, MaxBlockLength >> 8, MaxBlockLength & 0xFF, 0];
    }

    private byte[] TransferData(byte[] request)
    {
        if (transferData == null) return Negative(request[0], RequestSequenceError);
        if (request.Length < 2 || request.Length > MaxBlockLength) return Negative(request[0], IncorrectLength);
        if (request[1] != blockCounter) return Negative(request[0], WrongBlockSequenceCounter);
        transferData.AddRange(request.AsSpan(2));
        blockCounter++;
        return [0x76, request[1]];
    }

    private byte[] RequestTransferExit(byte[] request)
    {
        if (transferData == null) return Negative(request[0], RequestSequenceError);
        var data = transferData.ToArray();
        Files[transferPath!] = data;
        transferData = null;
        Console.WriteLine($"Unit {Address:X2} holds {transferPath}: {data.Length} bytes, SHA-256 {Convert.ToHexString(SHA256.HashData(data))}");
        return [0x77];
    }
}
