/*
 * A fault filter that matches a single DTC value.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IDtcFilter : IFaultFilter
    {
        IDtc Dtc { get; }
    }
}
