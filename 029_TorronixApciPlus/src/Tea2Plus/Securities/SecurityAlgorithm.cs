/*
 * Key calculation algorithm codes, each given an explicit value from 0 to 5.
 */
using System.Numerics;
using System.Xml.Serialization;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Securities
{
    /// <summary>
    /// With no access modifier, this enum is internal to the assembly.
    /// </summary>
    enum SecurityAlgorithm
    {
        OnesComplement = 0,
        RSA_1024bit = 1,
        RSA_AllIsOk = 2,
        BendixEc80 = 3,
        BendixFlc20 = 4,
        Ed25519 = 5
    }
}
