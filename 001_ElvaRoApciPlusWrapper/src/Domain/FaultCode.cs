/*
 * Holds the raw fields of one fault code, the same fields Fault repeats, except that Type here is
 * a byte where Fault uses FaultType. Times appear twice, as double FirstTime and LastTime and as
 * separate year, month, day, hour and minute bytes. Nothing here keeps the two forms in agreement.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class FaultCode : IFaultCode
    {
        public byte Type { get; set; }
        public short Identifier { get; set; }
        public byte Fmi { get; set; }
        public byte CountIncluded { get; set; }
        public byte Counter { get; set; }
        public byte Active { get; set; }
        public byte TimesIncluded { get; set; }
        public double FirstTime { get; set; }
        public double LastTime { get; set; }
        public byte FirstYear { get; set; }
        public byte FirstMonth { get; set; }
        public byte FirstDay { get; set; }
        public byte FirstHour { get; set; }
        public byte FirstMinute { get; set; }
        public byte LastYear { get; set; }
        public byte LastMonth { get; set; }
        public byte LastDay { get; set; }
        public byte LastHour { get; set; }
        public byte LastMinute { get; set; }
        public string Make { get; set; }
        public byte Architecture { get; set; }
        public byte DiagnosticInfoLength { get; set; }
        public byte[] DiagnosticInfo { get; set; }
    }
}
