/*
 * A row renders itself as a string from a format object of any type.
 */
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Utilities;

internal interface IRow
{
    string Format( object format );
}
