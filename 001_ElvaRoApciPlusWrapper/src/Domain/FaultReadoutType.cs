/*
 * Kinds of fault readout; Unknown is 0, so default values read as Unknown.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public enum FaultReadoutType
    {
        Unknown,
        Active,
        Inactive,
        InactiveHealed,
        VerifiedOk,
        All
    }
}
