using ElvaRo.Infrastructure.Interfaces.Fido;

namespace ElvaRo.Infrastructure.Services.Fido;

/// <summary>
/// CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320) over the whole stream, read from its
/// start when it can seek.
/// </summary>
internal class Crc32Service : ICrc32Service
{
    /// <summary>
    /// Built once per process. Entry i is the CRC of the single byte i, after eight shift rounds.
    /// </summary>
    private static readonly uint[] Table = CreateTable();

    private static uint[] CreateTable()
    {
        var table = new uint[256];
        for (uint i = 0; i < table.Length; i++)
        {
            var crc = i;
            for (var bit = 0; bit < 8; bit++)
            {
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }

            table[i] = crc;
        }

        return table;
    }

    public uint ComputeChecksum(Stream stream)
    {
        ArgumentNullException.ThrowIfNull(stream);
        if (stream.CanSeek)
        {
            // A seekable stream is rewound first. A non-seekable stream is read from its current
            // position.
            stream.Position = 0;
        }

        var crc = 0xFFFFFFFFu;
        var buffer = new byte[81920];
        int read;
        while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
        {
            for (var i = 0; i < read; i++)
            {
                crc = Table[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
            }
        }

        // Starting from all ones and inverting the result are both part of the standard.
        return ~crc;
    }
}
