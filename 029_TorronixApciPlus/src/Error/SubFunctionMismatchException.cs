using System;
using Torronix.ApciPlus.Communication.ApplicationLayerBase;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// A response carries another sub-function than the request.
    /// </summary>
    public class SubFunctionMismatchException : Exception
    {
        /// <summary>
        /// A null received sub-function prints as "none"; e.g. expected 1 prints as 0x01 and ta
        /// 0x7E0 as 0x07E0.
        /// </summary>
        internal SubFunctionMismatchException(byte expectedSubFunction, byte? receivedSubFunction, IServiceBase? service, ushort ta)
            : base(string.Format("Response of node 0x{0:X4} to {1} has sub-function {2}, expected 0x{3:X2}.", ta, service, receivedSubFunction.HasValue ? "0x" + receivedSubFunction.Value.ToString("X2") : "none", expectedSubFunction))
        {
            ExpectedSubFunction = expectedSubFunction;
            ReceivedSubFunction = receivedSubFunction;
            TA = ta;
        }

        public byte ExpectedSubFunction { get; private set; }

        public byte? ReceivedSubFunction { get; private set; }

        public ushort TA { get; private set; }
    }
}
