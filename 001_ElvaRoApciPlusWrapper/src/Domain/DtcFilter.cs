/*
 * A filter holding a single IDtc, with no other criteria.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class DtcFilter : IDtcFilter
    {
        public IDtc Dtc { get; set; }
    }
}
