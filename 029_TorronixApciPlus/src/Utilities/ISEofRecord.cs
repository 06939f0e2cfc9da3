namespace Torronix.ApciPlus.Utilities;

/// <summary>
/// S-Record termination record (S7, S8 or S9); no record may follow it.
/// </summary>
internal interface ISEofRecord : IHexRecord
{
}
