/*
 * Signal details for an enumerated signal: its enum code, its caption and its possible values.
 */
using System.Collections.Generic;

namespace Torronix.ApciPlus.Tea2.DataSource
{
    public interface IEnumSignalDetails : ISignalDetails
    {
        int EnumCode { get; }

        string EnumCaption { get; }

        IEnumerable<ValueRecord.EnumValue> EnumValues { get; }    
    }
}
