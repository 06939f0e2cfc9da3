/*
 * Hex record that additionally reports a count as an int.
 */
namespace Torronix.ApciPlus.Utilities;

internal interface ISCountRecord : IHexRecord
{
    int Count { get; }
}
