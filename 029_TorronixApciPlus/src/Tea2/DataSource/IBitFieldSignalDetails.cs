/*
 * Signal details that add a list of bit-field members.
 */
using System.Collections.Generic;

namespace Torronix.ApciPlus.Tea2.DataSource
{
    public interface IBitFieldSignalDetails : ISignalDetails
    {
        IEnumerable<BitFieldMember> Members { get; }
    }
}
