/*
 * Holds one unit entry as five byte-sized properties, and registers the type with a
 * source-generated System.Text.Json context so it can be serialized without reflection.
 */
using System.Text.Json.Serialization;

namespace Torronix.ApciPlus.Data.ApciWrapper
{
    public class Apci_Unit
    {
        public byte QuantityCode{get;set;}
	    public byte UnitCode{get;set;}
	    public byte UnitGroup{get;set;}
	    public byte DefaultUnit{get;set;}
	    public byte Visible{get;set;}
        
    }
    
    [JsonSerializable(typeof(Apci_Unit))]
    public partial class Apci_UnitJsonContext : JsonSerializerContext
    {
    }
}
