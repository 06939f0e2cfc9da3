/*
 * Low-level admin calls that each return a short code. AdminOpen takes a device id and a parameter
 * string, every other call takes a port handle, and the read calls fill a packed struct through an
 * out parameter.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Uwa0020;

public interface IUwaAdmin
{
    short AdminOpen( short deviceId, string deviceParamString );
    short AdminClose( short portHandle );
    short AdminReadIo( short portHandle, out UwaIoData ioData );
    short AdminGetInfo( short portHandle, out UwaInfo info );
    short AdminReadSetup( short portHandle, out UwaAdminSetup setup );
    short AdminReadStatus( short portHandle, out UwaStatus status );
}
