/*
 * Per-parameter presentation data: caption and description texts plus presentation flags, keyed by
 * parameter code.
 */
using System;

using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    public interface IParameterPresentation
    {
        TextPropertyValue Caption { get; }
        TextPropertyValue Description { get; }
        string ParameterCode { get; }
        PresentationFlags Flags { get; }
    }
}
