/*
 * Enumerates named operations such as refresh, replace, update, campaign, kit and service-pack
 * update.
 */
namespace ElvaRo.Infrastructure.Domain.Offiser;

public enum Action
{
    Refresh,
    Replace,
    Update,
    Campaign,
    Warehouse,
    ChangeLanguage,
    Kit,
    ForceVDA,
    PRVUpdate,
    ServiceKit,
    ResolveProduct,
    ResolveNode,
    SingleUpdate,
    UpdateToServicePack
}
