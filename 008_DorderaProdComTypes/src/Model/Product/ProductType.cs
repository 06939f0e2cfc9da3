/*
 * Product classification; Unidentified is listed first, so it is the default value 0.
 */
namespace Dordera.ProdCom.Types.Model.Product
{
    public enum ProductType
    {
        Unidentified,
        Tea2PlusT1,
        Tea2PlusT2,
        Tea2PlusT3,
        Tea2,
        Tea2BridgePlan,
        NonTorronixGroup,
        Standalone,
        StandaloneNonTorronixGroup
    }
}
