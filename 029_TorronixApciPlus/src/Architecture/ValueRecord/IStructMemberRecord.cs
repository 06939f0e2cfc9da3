/*
 * One member of a struct, with an identifier, a caption and its own value record.
 */
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    public interface IStructMemberRecord
    {
        IValueRecord ValueRecord { get; }
        string Identifier { get; }
        string Caption { get; }
    }

}
