/*
 * Left is zero, so default-initialised formats align text left.
 */
namespace Torronix.ApciPlus.Utilities;

internal enum TextAlign
{
    Left = 0,
    Right = 1,
}
