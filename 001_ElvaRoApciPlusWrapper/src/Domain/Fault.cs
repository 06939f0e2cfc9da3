/*
 * Holds one fault: identity, type and node, counter and activity bytes, and first and last times,
 * both as doubles and as separate year-to-minute bytes. It also carries make, architecture, raw
 * diagnostic info, captions and a FaultCode.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class Fault : IFault
    {
        public IFaultId FaultId { get; set; }
        public FaultType FaultType { get; set; }
        public ITea2NodeId NodeId { get; set; }
        public byte Fmi { get; set; }
        /// <summary>
        /// The explicit IFault.Id reads FaultId, so setting FaultId is the only way to change what
        /// Id returns.
        /// </summary>
        IFaultId IFault.Id => FaultId;
        public short Identifier { get; set; }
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
        /// <summary>
        /// DiagnosticInfoLength is stored apart from DiagnosticInfo and is not checked against the
        /// array's length.
        /// </summary>
        public byte DiagnosticInfoLength { get; set; }
        public byte[] DiagnosticInfo { get; set; }
        public string Caption { get; set; }
        public string FmiCaption { get; set; }
        public IFaultCode FaultCode { get; set; }
    }
}
