/*
 * Operation outcome values; Unknown=0 is the default value.
 */
namespace Dordera.ProdCom.Types.Model.Package
{
    public enum OperationPackageStatus
    {
        Unknown,
        Successful,
        Failed
    }
}
