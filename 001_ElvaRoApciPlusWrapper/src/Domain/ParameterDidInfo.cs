/*
 * Pairs a parameter code with its DID and its data size.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class ParameterDidInfo : IParameterDidInfo
{
    public string ParameterCode { get; set; }

    public ushort DID { get; set; }

    public uint DataSize { get; set; }
}
