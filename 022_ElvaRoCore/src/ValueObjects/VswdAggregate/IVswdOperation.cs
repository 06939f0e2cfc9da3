/*
 * Defines an operation request: a VswdAction selecting the kind of work, plus kit number, campaign
 * number, language variants, customer and district details, and ISO 15765 CAN nodes.
 */
namespace ElvaRo.Core.ValueObjects.VswdAggregate;

using System.Collections.Generic;
using global::ElvaRo.Core.ValueObjects.NodeAggregate;

/// <summary>
/// Represents a dynamic variant property from VCF (Vehicle Calibration File).
/// </summary>
public interface IVariant
{
    string FamilyId { get; }

    string VariantId { get; }
}

/// <summary>
/// Values are explicit, so inserting a member does not renumber existing ones.
/// </summary>
public enum VswdAction
{
    Refresh = 0,
    Replace = 1,
    Update = 2,
    Campaign = 3,
    Warehouse = 4,
    ChangeLanguage = 5,
    Kit = 6,
    ForceVda = 7,
    PrvUpdate = 8,
    ServiceKit = 9,
    ResolveProduct = 10,
    ResolveNode = 11,
    SingleUpdate = 12,
    UpdateToServicePack = 13,
}

public interface IVswdOperation
{
    VswdAction Type { get; }

    string KitNo { get; }

    string CampaignNo { get; }

    IReadOnlyList<IVariant> ChangeLanguageVariants { get; }

    // VCI Info
    string Customer { get; }

    string District { get; }

    IReadOnlyList<IIso15765CanNode> Iso15765Nodes { get; }
}
