/*
 * Plain data record that pairs three byte codes with numeric parameters and carries no logic of
 * its own.
 */
using System.Text.Json.Serialization;

namespace Torronix.ApciPlus.Data.ApciWrapper
{
    public class Apci_UnitTo
    {
        public byte QuantityCode{get;set;}
        public byte UnitCode{get;set;}
        public byte UnitToCode{get;set;}
        /// <summary>
        /// Unlike the byte codes, this is a signed short, so it can hold negative values.
        /// </summary>
        public short DeltaNumberOfDecimals{get;set;}
        public byte Invert{get;set;}
        public float PreOffset{get;set;}
        public float Resolution{get;set;}
        public float Offset{get;set;}
        
    }
}
