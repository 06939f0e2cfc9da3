/*
 * Disposable software stream with its length, uncompressed size and data format identifier.
 */
using System;
using System.IO;

namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;

interface ISoftwareStream :  IDisposable
{
    long Length { get; }
    long UncompressedSize { get; }
    byte DataFormatIdentifier { get; }

    Stream Stream { get; }
}
