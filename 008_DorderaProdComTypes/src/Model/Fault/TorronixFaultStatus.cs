/*
 * Fault status values; Undefined is listed first, so it is the default value 0.
 */
namespace Dordera.ProdCom.Types.Model.Fault
{
    public enum TorronixFaultStatus
    {
        Undefined,
        Active,
        Inactive,
        InactiveHealed,
        VerifiedOk
    }
}
