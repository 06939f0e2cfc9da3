/*
 * Describes one requested operation: its kind from Action, plus the kit, campaign, language,
 * customer, district and node data it may carry.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Vswd;

public interface IOperation : IEquatable<IOperation>
{
    public Action Type { get; }

    public string KitNo { get; }

    public string CampaignNo { get; }

    public IReadOnlyList<ILanguageVariant> ChangeLanguageVariants { get; }

    public string Customer { get; }

    public string District { get; }

    public IReadOnlyList<Iso14229Node> Iso14229Nodes { get; }
}
