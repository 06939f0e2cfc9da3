/*
 * A plain record of one PPID's settings: number, scaling, sign, update period, limits, format,
 * mask, unit code and quantity code.
 */
using System;

namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    [Serializable]
    public class PpidStruct : IPpidStruct
    {
        public ushort PpidNumber { get; set; }
        public byte NumberOfDecimals { get; set; }
        public byte Invert { get; set; }
        public float PreOffset { get; set; }
        public float Offset { get; set; }
        public float Resolution { get; set; }
        public byte Signed { get; set; }
        public int TransmissionUpdatePeriod { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public byte Format { get; set; }
        public int Mask { get; set; }
        public byte UnitCode { get; set; }
        public byte QuantityCode { get; set; }
    }
}
