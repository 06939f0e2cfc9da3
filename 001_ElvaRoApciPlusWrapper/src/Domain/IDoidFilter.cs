/*
 * Pairs a Doid string with a failure type byte to filter on.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IDoidFilter
    {
        string Doid { get; }
        byte FailureTypeByte { get; }
    }
}
