/*
 * Carries the address information AI for a primitive; the parameterless constructor leaves it null
 * so it can be assigned later.
 */
using System;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.ApplicationLayerBase
{
    [Serializable]
    public class PrimitiveParams
    {
        public AI AddressInfo;

        public PrimitiveParams() { }

        public PrimitiveParams(AI ai) { this.AddressInfo = ai; }
    }
}
