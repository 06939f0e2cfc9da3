namespace Torronix.ApciPlus.Utilities;

/// <summary>
/// Read only interface for hex record
/// </summary>
public interface IHexRecord
{
    /// <summary>
    /// Start address of the record's data.
    /// </summary>
    uint Address { get; }
    /// <summary>
    /// Number of data bytes held by the record.
    /// </summary>
    uint Length { get; }
    /// <summary>
    /// Parses one text line of the record; returns false when it is rejected.
    /// </summary>
    bool TryAdd( string record );
    /// <summary>
    /// Adds raw bytes at an address; returns false when they are not accepted.
    /// </summary>
    bool TryAdd( uint address, byte[] dataValues );
}
