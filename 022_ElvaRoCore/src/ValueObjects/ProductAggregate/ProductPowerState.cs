/*
 * Power state values, where NotAvailable is 15 with all four low bits set.
 */
namespace ElvaRo.Core.ValueObjects.ProductAggregate
{
    public enum ProductPowerState
    {
        Unknown = 0,
        Off = 1,
        On = 2,
        NotAvailable = 0b1111
    }
}
