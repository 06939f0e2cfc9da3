/*
 * Kinds of operation an IOperation can request, read through its Type property.
 */
namespace Dordera.ProdCom.Types.Model.Vswd;

public enum Action
{
    Refresh,
    Replace,
    Update,
    Campaign,
    Warehouse,
    ChangeLanguage,
    Kit,
    ForceVda,
    PrvUpdate,
    ServiceKit,
    ResolveProduct,
    ResolveNode,
    SingleUpdate,
    UpdateToServicePack
}
