/*
 * One fault code record: type, signed identifier and Fmi, a counter with its inclusion flag, and
 * the active state. First and last occurrence are given both as double times and as year, month,
 * day, hour and minute bytes. It also carries make, architecture, and DiagnosticInfo bytes with a
 * separate length.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IFaultCode
    {
        byte Type { get; }
        short Identifier { get; }
        byte Fmi { get; }
        byte CountIncluded { get; }
        byte Counter { get; }
        byte Active { get; }
        byte TimesIncluded { get; }
        double FirstTime { get; }
        double LastTime { get; }
        byte FirstYear { get; }
        byte FirstMonth { get; }
        byte FirstDay { get; }
        byte FirstHour { get; }
        byte FirstMinute { get; }
        byte LastYear { get; }
        byte LastMonth { get; }
        byte LastDay { get; }
        byte LastHour { get; }
        byte LastMinute { get; }
        string Make { get; }
        byte Architecture { get; }
        byte DiagnosticInfoLength { get; }
        byte[] DiagnosticInfo { get; }
    }
}
