/*
 * A fault filter that matches on a DtcStatusByte mask.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IDtcStatusByteMaskFilter : IFaultFilter
    {
        DtcStatusByte DtcStatusByteMask { get; }
    }
}
