/*
 * A filter holding one DtcStatusByte value used as a mask.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class DtcStatusByteMaskFilter : IDtcStatusByteMaskFilter
    {
        public DtcStatusByte DtcStatusByteMask { get; set; }
    }
}
