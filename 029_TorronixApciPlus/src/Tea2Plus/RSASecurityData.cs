using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;
using static Torronix.ApciPlus.Utilities.RSASecurity;

namespace Torronix.ApciPlus.Tea2Plus
{
    /// <summary>
    /// Answers a security access seed with an RSA 1024 bit signature of the seed, made with the
    /// key of the access level. RSA keys are always held locally, so the relayer is not asked.
    /// </summary>
    public class RSASecurityData : ISecurityData
    {
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(RSASecurityData)));

        private readonly RSAKey key;

        public RSASecurityData(byte accessLevel, byte[]? accessDataRecord, RSAKey key)
        {
            Check.NotNull.Require(log, key, nameof(key));
            AccessLevel = accessLevel;
            AccessDataRecord = accessDataRecord!;
            this.key = key;
        }

        public RSASecurityData(byte accessLevel, byte[]? accessDataRecord, string mswPartNumber, IApciUpdateRelayer relayer, RSAKey key)
            : this(accessLevel, accessDataRecord, key)
        {
            MswPartNumber = mswPartNumber;
        }

        public byte AccessLevel { get; private set; }

        public byte[] AccessDataRecord { get; private set; }

        public string? MswPartNumber { get; private set; }

        public byte[] CalculateKey(byte[] seed)
        {
            Check.NotNull.Require(log, seed, nameof(seed));
            return RSASecurity.RSA_1024bit.Sign(key, seed);
        }
    }
}
