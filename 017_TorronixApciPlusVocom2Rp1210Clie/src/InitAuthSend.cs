/*
 * Packs an AuthInitReqMsg into a fixed 5-byte message: version, type, a big-endian 2-byte length
 * at offsets 2 and 3, and the mode byte at offset 4.
 */
using Torronix.ApciPlus.AuthService.Request;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Vocom2Rp1210Client;

public class InitAuthSend
{
    const int DataLength = 5;
    const int LengthFieldOffset = 2;
    const int LengthFieldSize = 2;
    const int ModeIndex = 4;

    public InitAuthSend(AuthInitReqMsg initReqMsg)
    {
        Data = new byte[DataLength];
        Data[0] = initReqMsg.Header.version;
        Data[1] = initReqMsg.Header.type;
        BitConverterEx.GetBytesMSBFirst(initReqMsg.Header.length, LengthFieldSize).CopyTo(
            Data,
            LengthFieldOffset);

        Data[ModeIndex] = initReqMsg.Mode;
    }

    /// <summary>
    /// GetMessageBytes returns this same array, so a caller that changes it changes later sends.
    /// </summary>
    public byte[] Data { get; private set; }

    public byte[] GetMessageBytes()
    {
        return Data;
    }

    public override string ToString()
    {
        return
            $"InitAuthSend:{base.ToString()}, Data={new FormattedArray<byte>("{0:X2}", Data)}";
    }
}
