/*
 * Holds a format version byte and two byte arrays, filled from a node through Fill and checked
 * through Validate.
 */
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Results;

public interface IEndorsementKeyResult
{
    byte EKData1FormatVersion { get; }
    byte[] EKData2 { get; }
    byte[] EKData3 { get; }
    bool Validate();
    void Fill(INode node);
}
