/*
 * Links a parameter code to its data identifier and its data size.
 */
namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    public interface IParameterDidInfo
    {
        string ParameterCode { get; }
        ushort DID { get; }
        uint DataSize { get; }
    }
}
