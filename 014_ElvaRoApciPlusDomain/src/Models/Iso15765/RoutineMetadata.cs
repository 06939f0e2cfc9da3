/*
 * Describes a routine: its code, execution type, automatic stop, optional status texts, and its
 * input, output and async-start output data definitions.
 */
using System;
using System.Collections.Generic;
using ElvaRo.ApciPlus.Domain.DataDefinitions;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765
{
    [Serializable]
    public class RoutineMetadata : IRoutineMetadata
    {
        public string RoutineCode { get; set; } = null!;
        public ExecutionType ExecutionType { get; set; }
        public bool IsAutomaticStop { get; set; }
        /// <summary>
        /// Optional; maps a status byte to its text.
        /// </summary>
        public IReadOnlyDictionary<byte, string>? EcuSpecificExecutionStatusValues { get; set; }
        public DataDefinitionType InputDataDefinition { get; set; } 
        public DataDefinitionType OutputDataDefinition { get; set; } 
        public DataDefinitionType AsyncStartOutputDataDefinition { get; set; }
    }
}
