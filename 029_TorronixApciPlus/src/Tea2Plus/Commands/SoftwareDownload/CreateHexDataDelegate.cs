/*
 * Factory that builds hex data from a stream and a given size.
 */
using System.IO;
using System.IO.Compression;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;

delegate IHexData CreateHexDataDelegate(Stream stream, long size);
