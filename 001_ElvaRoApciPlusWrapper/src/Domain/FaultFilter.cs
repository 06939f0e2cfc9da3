/*
 * A filter holding one FaultReadoutType value.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class FaultFilter : IFaultFilter
    {
        public FaultReadoutType FaultReadoutType { get; set; }
    }
}
