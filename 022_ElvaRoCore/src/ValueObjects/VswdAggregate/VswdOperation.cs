/*
 * Describes one Vswd operation by its action type, with optional kit and campaign numbers,
 * language variants, customer, district and Iso15765 Can nodes.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;

namespace ElvaRo.Core.ValueObjects.VswdAggregate;

public class VswdOperation : IVswdOperation
{
    public VswdAction Type { get; set; }

    public string? KitNo { get; set; }

    public string? CampaignNo { get; set; }

    public IReadOnlyList<IVariant>? ChangeLanguageVariants { get; set; }

    public string? Customer { get; set; }

    public string? District { get; set; }

    public IReadOnlyList<IIso15765CanNode>? Iso15765Nodes { get; set; }
}
