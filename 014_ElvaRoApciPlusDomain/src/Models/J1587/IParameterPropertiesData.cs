/*
 * Holds the errors gathered while loading, next to parameter data grouped first by a byte key,
 * then by a string key.
 */
using System;
using System.Collections.Generic;

namespace ElvaRo.ApciPlus.Domain.Models.J1587;

public interface IParameterPropertiesData
{
    IReadOnlyList<Exception> Errors { get; }

    IReadOnlyDictionary<byte, IReadOnlyDictionary<string, IParameterData>> ParameterProperties { get; }
}
