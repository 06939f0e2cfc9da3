/*
 * Package request kinds with implicit values Vswd=0, Fault=1, Operation=2.
 */
namespace Dordera.ProdCom.Types.Model.Package
{
    public enum PackageRequestType
    {
        Vswd,
        Fault,
        Operation
    }
}
