/*
 * Describes a routine by its code, execution type and automatic stop flag. It also gives the
 * routine's byte-keyed execution status texts, and the data definitions for its input, its output
 * and the output of an asynchronous start.
 */
using System.Collections.Generic;
using ElvaRo.ApciPlus.Domain.DataDefinitions;

namespace ElvaRo.ApciPlus.Domain.Models.Iso15765;

public interface IRoutineMetadata
{
    string RoutineCode { get; }

    ExecutionType ExecutionType { get; }

    bool IsAutomaticStop { get; }

    IReadOnlyDictionary<byte, string> EcuSpecificExecutionStatusValues { get; }

    DataDefinitionType InputDataDefinition { get; }

    DataDefinitionType OutputDataDefinition { get; }

    DataDefinitionType AsyncStartOutputDataDefinition { get; }
}
