
/*
 * Holds a frame's payload bytes together with the PGN they were parsed under; the array reference
 * is stored as passed.
 */
namespace ElvaRo.Core.J1939.Engine
{
    class J1939MessageData : IJ1939MessageData
    {
        public J1939MessageData(byte[] data, int requestedPgn)
        {
            Data = data;
            RequestedPgn = requestedPgn;
        }

        public byte[] Data { get; }

        public int RequestedPgn { get; }
    }
}
