using System.Collections.Generic;
using Newtonsoft.Json;
using ElvaRo.ApciPlus.Domain.JsonConverters;

namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    /// <summary>
    /// Represents a mapping between a J1587 ECU and its associated MID areas with firmware update encryption passwords 
    /// </summary>
    public class DataSet1 : IDataSet1
    {
        /// <summary>
        /// The password data is grouped under this part number.
        /// </summary>
        public uint PartNumber { get; set; }

        /// <summary>
        /// The RAM and flash passwords may be null. Custom converters map the JSON to the concrete
        /// password types.
        /// </summary>
        [JsonConverter(typeof(DataSet1RamPasswordConverter))]
        public IDataSet1RamPassword? RamPassword { get; set; }

        [JsonConverter(typeof(DataSet1FlashPasswordConverter))]
        public IDataSet1FlashPassword? FlashPassword { get; set; }

        /// <summary>
        /// Mapping with MID area number as key and associated EEPROM password data as values
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(DataSet1EepromPasswordConverter))]
        public IReadOnlyDictionary<byte, IDataSet1EepromPassword> EepromPasswords { get; set; } = null!;
    }
}
