/*
 * Maps a parameter code to its DID and its data size.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IParameterDidInfo
    {
        string ParameterCode { get; }
        ushort DID { get; }
        uint DataSize { get; }
    }
}
