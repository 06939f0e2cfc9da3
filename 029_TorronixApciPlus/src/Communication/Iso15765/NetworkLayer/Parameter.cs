/*
 * Names the two flow-control parameters that a change request can target.
 */
namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    public enum Parameter
    {
        SeparationTimeMin,
        BlockSize,
    }
}
