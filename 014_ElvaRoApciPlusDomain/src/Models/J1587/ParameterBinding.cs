using Newtonsoft.Json;
using ElvaRo.ApciPlus.Domain.JsonConverters;
using System;

namespace ElvaRo.ApciPlus.Domain.Models.J1587
{
    /// <summary>
    /// Represents 'ParameterBinding' structure of data from the J1587 database
    /// </summary>
    /// <remarks>
    /// 'Parameter binding' refers to the concept where a parameter of a certain format is bound to a certain
    /// MID/MSW(+(D)ST-1)/EE-area. DST-1 only applies to PPIDs. In J1587 binding falls into four categories:
    /// <list type="bullet">
    ///   <item>
    ///     <description>EE (32-bit): As read with SID 6 address of format AA BB AA BB</description>
    ///   </item>
    ///   <item>
    ///     <description>EE (24-bit): As read with SID 6 address of format          BB AA BB</description>
    ///   </item>
    ///   <item>
    ///     <description>EE (16-bit): As read with SID 6 address of format               BB BB</description>
    ///   </item>
    ///   <item>
    ///     <description>MIDs: Only differs from EE (23-bit) (which is actually unused in J1587 databases) through having 
    /// outermost byte reserved (ignored) and usable only within MID context</description></item>
    ///   <item>
    ///     <description>PPIDs: P_BUS measurement services like PID and PPID. Uses another enum ("ParameterCode") 
    /// than EE when enum:ing the values (which is yet another different category of telegram format)</description></item>
    /// </list>
    /// </remarks>
    [Serializable]
#pragma warning disable S2437
    public class ParameterBinding : IParameterBinding
#pragma warning restore S2437
    {
        /// <summary>
        /// Gets or sets a parameter+format combination, being the 'masterkey' for this structure for getting data out of the structure.
        /// This enum code identifies the word/byte-order being used
        /// </summary>
        public string ParameterCode { get; set; } = null!;

        /// <summary>
        /// Gets or sets an EE+format variant 'parameter struct' used in some DT-like ECU:s who
        /// store their data in EEPROM
        /// </summary>
        [JsonConverter(typeof(ParameterStructConverter))]
        public IParameterStruct? ParameterStruct { get; set; }

        /// <summary>
        /// Gets or sets a P_BUS 'PID struct' used in ECU:s having data access through Parameter ID:s. This is common
        /// for CM (except CM1) and desktop (DT) electronic control units
        /// </summary>
        [JsonConverter(typeof(PidStructConverter))]
        public IPidStruct? PidStruct { get; set; }

        /// <summary>
        /// Gets or sets a P_BUS 'PPID struct' used in ECU:s having data access through Parameter ID:s. This is common
        /// for CM (except CM1) and desktop (DT) electronic control units
        /// </summary>
        [JsonConverter(typeof(PpidStructConverter))] 
        public IPpidStruct? PpidStruct { get; set; }

        /// <summary>
        /// Gets or sets a MSW/MID and perhaps PST-1-value associated with this parameter
        /// </summary>
        [JsonConverter(typeof(MidMswTupleConverter))]
        public IMidMswDst1Tuple? MidMswDst1Tuple { get; set; }
    }
}
