/*
 * Holds one test's binding to a part number, routine id, access level, byte order and estimated
 * time; all properties are get-only, so only the constructor sets them.
 */
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Data;

internal class TestBinding : ITestBinding
{
    /// <summary>
    /// Leaves all properties at their defaults: null strings, zeros and false.
    /// </summary>
    public TestBinding()
    {
    }

    public TestBinding(string mswPartnumber, string code, ushort rid, byte securityAccessLevel, bool isBigEndian,
        ulong estimatedTime)
    {
        EstimatedTime = estimatedTime;
        TestCode = code;
        IsBigEndian = isBigEndian;
        Msw = mswPartnumber;
        Rid = rid;
        AccessLevel = securityAccessLevel;
    }

    public string Msw { get; }

    public string TestCode { get; }

    public ushort Rid { get; }

    public bool IsBigEndian { get; }

    public byte AccessLevel { get; }

    public ulong EstimatedTime { get; }
}
