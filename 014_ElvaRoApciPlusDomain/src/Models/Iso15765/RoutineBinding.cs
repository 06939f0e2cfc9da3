/*
 * Binds a test code to a main software by routine id, with byte order, access level and estimated
 * time.
 */
using System;
using Torronix.ApciPlus.Architecture;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class RoutineBinding : IRoutineBinding, ITestBinding
    {
        public string Msw { get; set; } = null!;
        public string TestCode { get; set; } = null!;
        public ushort Rid { get; set; }
        public bool IsBigEndian { get; set; }
        public byte AccessLevel { get; set; }
        public ulong EstimatedTime { get; set; }
    }
}
