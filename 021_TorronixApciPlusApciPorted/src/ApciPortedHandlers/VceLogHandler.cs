/*
 * Holds four internal VCE log-reading entry points that are only stubs. Each is marked Obsolete,
 * so calls draw a compiler warning, and each throws NotSupportedException at once without reading
 * its arguments. Callers must handle that exception; no ref argument is changed.
 */
using System;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Utilities;


namespace Torronix.ApciPlus.ApciPorted.ApciPortedHandlers
{
    internal static class VceLogHandler
    {

        #region VceFunctions
        [Obsolete("Not Supported yet.Untested Ported Code")]
        internal static ReturnCode VceGetFirstLogMid(ref VceMidStruct pVCEMIDStr, ref ComProps pComStruct, ref byte puchCount)
        {
            throw new NotSupportedException("Not Supported yet.Untested Ported Code");
        }

        [Obsolete("Untested Ported Code")]
        internal static ReturnCode VceGetNextLogMid(ref VceMidStruct pVCEMIDStr)
        {
            throw new NotSupportedException("Untested Ported Code");
        }

        /// <summary>
        /// puchLogData is never assigned, since the throw ends the method before any return.
        /// </summary>
        [Obsolete("Untested Ported Code")]
        internal static ReturnCode VceGetFirstLogData(byte mid, ref ComProps pComStruct, uint ulArraySize, ref VceLogXStruct pLogDataInfo, out byte[] puchLogData)
        {
            throw new NotSupportedException("Untested Ported Code");
        }


        [Obsolete("Not supported yet,Untested Ported Code")]
        internal static ReturnCode VceGetNextLogData(ref ComProps pComStruct, uint ulArraySize, ref VceLogXStruct pLogDataInfo, out byte[] puchLogData)
        {
            throw new NotSupportedException("Not supported yet,Untested Ported Code");
        }

        #endregion
    }
}
