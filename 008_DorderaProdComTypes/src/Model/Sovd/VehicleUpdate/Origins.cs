/*
 * Update origin values Remote=0 and Proximity=1, as listed in IUpdatePackageInfo.Origins.
 */
namespace Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate
{
    public enum Origins
    {
        Remote,
        Proximity
    }
}
