namespace Torronix.ApciPlus.Data.ApciWrapper
{
    /// <summary>
    /// Tea2 parameter definition: limits, scaling (raw value to physical value), format, access
    /// levels and the parameters it refers to; keyed by ParameterCode in ParameterCodeDict.
    /// </summary>
    public class Apci_ParameterCode
    {
        public string ParameterCode { get; set; } = null!;
        public double Min { get; set; }
        public double Max { get; set; }
        public string? MinParameterCode { get; set; }
        public string? MaxParameterCode { get; set; }
        public int Mask { get; set; }
        public byte Format { get; set; }
        public byte Level { get; set; }
        public byte DataSize { get; set; }
        public byte EditLevel { get; set; }
        public string? XAxisParameterCode { get; set; }
        public string? YAxisParameterCode { get; set; }
        public short XAxisNumberOfData { get; set; }
        public short YAxisNumberOfData { get; set; }
        public byte UnitCode { get; set; }
        public byte QuantityCode { get; set; }
        public int EnumCode { get; set; }
        public byte NumberOfDecimals { get; set; }
        public byte Invert { get; set; }
        public float PreOffset { get; set; }
        public float Resolution { get; set; }
        public float Offset { get; set; }
        public byte Signed { get; set; }
    }
}
