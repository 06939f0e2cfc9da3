/*
 * Kind of file pushed: a whole vehicle package or an artifact.
 */
namespace Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate
{
    public enum FilePushFileType
    {
        VehiclePackage,
        Artifact
    }
}
