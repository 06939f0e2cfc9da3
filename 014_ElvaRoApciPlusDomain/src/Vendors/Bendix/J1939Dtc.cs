/*
 * Packs and unpacks a J1939 SPN/FMI pair in a three-byte Dtc. The 8 lowest SPN bits go into
 * HighByte and the next 8 into MiddleByte. SPN bits 16–18 fill the top 3 bits of FailureTypeByte,
 * and FMI fills its low 5 bits.
 */
using System;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix
{
    public class J1939Dtc
    {
        public J1939Dtc(uint spn, byte fmi)
        {
            byte highByte = (byte)(spn & 0xFF);
            byte middleByte = (byte)((spn >> 8) & 0xFF);
            // fmi is ORed in without masking, so only values up to 0x1F come back unchanged
            // through Fmi. Example: SPN 0x5ABCD with FMI 2 gives 0xCD, 0xAB and 0xA2.
            byte failureTypeByte = (byte)(((spn >> 11) & 0xE0) | fmi);
            this.Dtc = new Dtc(highByte, middleByte, failureTypeByte);
        }
        internal J1939Dtc(Dtc dtc)
        {
           this.Dtc = dtc;
        }
        /// <summary>
        /// Reverses the constructor's packing. Example: (0xA2 &amp; 0xE0) &lt;&lt; 11 = 0x50000,
        /// combined with 0xAB00 and 0xCD, gives 0x5ABCD.
        /// </summary>
        public uint Spn { get { return Convert.ToUInt32(this.Dtc.HighByte | (this.Dtc.MiddleByte << 8) | ((this.Dtc.FailureTypeByte & 0xE0) << 11)); } }
        public byte Fmi { get { return (byte)(this.Dtc.FailureTypeByte & 0x1F); } }
        public Dtc Dtc { get; private set; }
        public override string ToString()
        {
            return $"SPN=0x{Spn:x5}, FMI=0x{Fmi:x2} (0x{this.Dtc.HighByte:x2}{this.Dtc.MiddleByte:x2}{this.Dtc.FailureTypeByte:x2})";
        }
    }
}
