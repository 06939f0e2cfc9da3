/*
 * Identifies a vehicle product by sending an identify request to adapter actors and combining
 * their replies. The actor starts in Idle. There, an identify request sends an
 * AdapterIdentifyProductMessage to every listed adapter, stores the requested chassis identifier
 * and switches to Busy. In Busy, adapters report connection information, nodes, product
 * information and progress, which is tracked per sender and forwarded to the parent. When progress
 * is finished, the nodes are filtered by the connected protocols and a chassis is chosen by
 * majority unless one was requested. The product result is then sent to the parent as a progress
 * message, followed by a completed message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Akka.Actor;
using Akka.Event;
using Akka.Util.Internal;
using ElvaRo.Core.ActorModel.Domain;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.ActorModel.Messages;
using ElvaRo.Core.ActorModel.Messages.Adapter.IdentifyProduct;
using ElvaRo.Core.ActorModel.Messages.ProdCom.IdentifyProduct;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Actors.ProdCom.IdentifyProduct
{
    internal class ProdComProductIdentifierActor : ProdComActorBase
    {
        /// <summary>
        /// Filled by AdapterInformConnectionInformationMessage; the Has* properties, GetProtocol
        /// and GetProductType all read it, so it must be filled before completion.
        /// </summary>
        private readonly List<IConnectionInformation> connectionInformationList;
        /// <summary>
        /// Collected from progress messages and read only by the J1939 rule.
        /// </summary>
        private readonly List<IProductInformation> productInformationList;
        /// <summary>
        /// Holds progress per sender; its Status decides when errors are forwarded and when
        /// completion handling runs.
        /// </summary>
        private readonly CompositionProgress compositionProgress;
        private readonly ILogService logService;
        /// <summary>
        /// Null means no chassis was requested; then the chassis is chosen by majority vote and
        /// mismatching nodes are recorded as inconsistent.
        /// </summary>
        private IChassisIdentifier? requestedChassisIdentifier;
        /// <summary>
        /// An ISO 13400 connection also counts here, so CAN nodes are kept and product typing
        /// treats both alike.
        /// </summary>
        private bool HasIso15765 => this.connectionInformationList.OfType<IIso15765CanConnectionInformation>().Any() ||
                                    this.connectionInformationList.OfType<IIso13400ConnectionInformation>().Any();

        private bool HasJ1587 => this.connectionInformationList.OfType<IJ1587ConnectionInformation>().Any();
        private bool HasJ1939 => this.connectionInformationList.OfType<IJ1939ConnectionInformation>().Any();
        private bool HasSovd => this.connectionInformationList.OfType<ISovdConnectionInformation>().Any();

        private static readonly IReadOnlyList<string> TorronixMakes = ["TORRONIX", "MACK4"];
        /// <summary>
        /// The threshold is strict. For example, 3 of 4 nodes is exactly 75 percent and does not
        /// qualify, while 4 of 5 (80 percent) does.
        /// </summary>
        private const int MajorityRulePercentage = 75;

        public ProdComProductIdentifierActor(ILogService logService)
        {
            this.connectionInformationList = new List<IConnectionInformation>();
            this.productInformationList = new List<IProductInformation>();
            this.compositionProgress = new CompositionProgress();
            this.logService = logService;

            // Until the first identify request arrives, only identify requests are handled.
            Become(() => Idle());
        }

        private void Idle()
        {
            Receive<ProdComIdentifyProductMessage>(OnIdentifyProductMessage);
        }

        private void OnIdentifyProductMessage(ProdComIdentifyProductMessage message)
        {
            // Each adapter is given Self so that it replies to this actor.
            message.AdapterActors.ForEach(adapter =>
                adapter.Tell(new AdapterIdentifyProductMessage(Context.Self)));

            requestedChassisIdentifier = message.ChassisIdentifier;
            // Busy registers no handler for ProdComIdentifyProductMessage, so later identify
            // requests are not handled in this state.
            Become(() => Busy());
        }

        private void Busy()
        {
            // Local to this behaviour and shared by the handlers below, so nodes collected in one
            // Busy phase are seen only by that phase.
            var nodes = new List<INode>();
            Receive<AdapterInformConnectionInformationMessage>(message =>
            {
                // Reports from several adapters are appended; duplicates are kept.
                this.connectionInformationList.AddRange(message.ConnectionInformation);
            });

            Receive<ErroredMessage>(message =>
            {
                this.compositionProgress.UpdateProgress(Sender, message.Progress);
                // The error is forwarded only once the overall status is Errored; other errors
                // just update progress.
                if (this.compositionProgress.Status == ProgressStatus.Errored)
                {
                    Context.Parent.Tell(message);
                }
            });

            Receive<AdapterIdentifyProductProgressMessage>(message =>
            {
                this.compositionProgress.UpdateProgress(Sender, message.Progress);
                // Product information and node are both optional, and progress is forwarded to the
                // parent even when both are absent.
                var productInfo = message.Value?.ProductInformation;
                if (productInfo != null)
                {
                    this.productInformationList.Add(productInfo);
                }

                if (message.Node != null)
                {
                    nodes.Add(message.Node);
                }

                Context.Parent.Tell(
                    new ProdComIdentifyProductProgressMessage(this.compositionProgress));
            });

            Receive<AdapterIdentifyProductCompletedMessage>(message =>
            {
                this.compositionProgress.UpdateProgress(Sender, message.Progress);
                // Completion messages that arrive before overall progress is finished only update
                // progress.
                if (!this.compositionProgress.Status.IsFinished())
                {
                    return;
                }

                // Only nodes whose protocol family has a connection take part. J1939 nodes are
                // never added, so they are left out of the vote and the inconsistency list.
                var missingNodes = new List<INode>();
                if (HasIso15765)
                {
                    missingNodes.AddRange(nodes.OfType<IIso15765CanNode>().ToList());
                }

                if (HasSovd)
                {
                    missingNodes.AddRange(nodes.OfType<IIso15765SovdNode>().ToList());
                }

                if (HasJ1587)
                {
                    missingNodes.AddRange(nodes.OfType<IJ1587Node>().ToList());
                }

                // With a requested chassis no grouping is done, and the requested identifier is
                // used as is.
                IReadOnlyList<GroupedChassis>? validChassis = null;
                if (this.requestedChassisIdentifier == null)
                {
                    validChassis = CreateGroupedChassis(missingNodes);
                }

                // The product result goes to the parent as a progress message before the completed
                // message. The completed message carries every collected node, not only the
                // filtered ones.
                ApplyIdentificationRule(missingNodes, validChassis);
                var completedMessage = new ProdComIdentifyProductCompletedMessage(this.compositionProgress, nodes);
                Context.Parent.Tell(completedMessage);
            });
        }

        /// <summary>
        /// Later non-blank values overwrite earlier ones field by field. For example, [make A,
        /// model X] then [make blank, model Y] gives make A and model Y. The type is always
        /// Standalone.
        /// </summary>
        private IdentifyProductResult ApplyJ1939IdentificationRule()
        {
            if (this.productInformationList.IsNullOrEmpty())
            {
                return null!;
            }

            var make = string.Empty;
            var vin = string.Empty;
            var model = string.Empty;

            foreach (var productInformation in this.productInformationList)
            {
                make = !string.IsNullOrWhiteSpace(productInformation.Make) ? productInformation.Make : make;
                model = !string.IsNullOrWhiteSpace(productInformation.Model) ? productInformation.Model : model;
                vin = !string.IsNullOrWhiteSpace(productInformation.Vin) ? productInformation.Vin : vin;
            }

            var productInfo = new ProductInformation(vin, make, model, ProductType.Standalone);
            return new IdentifyProductResult
            {
                ProductInformation = productInfo,
                Progress = this.compositionProgress.Value
            };
        }

        private void ApplyIdentificationRule(IReadOnlyList<INode> nodes, IReadOnlyList<GroupedChassis>? groupedChassis)
        {
            var inconsistentProductInformation = new List<IInconsistentProductInformation>();
            IIdentifyProductResult productInformationResult;
            // A requested identifier wins; otherwise the first group flagged Majority is used, and
            // groups are sorted with the majority first.
            var chassisIdentifier = this.requestedChassisIdentifier ?? groupedChassis
                ?.FirstOrDefault(x => x.Majority)
                .ChassisId;

            logService.Info($"Valid Chassis: {chassisIdentifier}");
            logService.Info($"Nodes ({nodes.Count}): {string.Join(", ", nodes.Select(node => node.Id.ToString()!))}");
            if (this.requestedChassisIdentifier == null)
            {
                // Each node whose chassis does not equal the chosen one (including nodes with no
                // chassis, or when no chassis was chosen) is recorded with its protocol as
                // inconsistent.
                foreach (var node in nodes)
                {
                    if (chassisIdentifier != null &&
                        node.ProductIdentifier?.ChassisIdentifier != null &&
                        node.ProductIdentifier.ChassisIdentifier.Equals(chassisIdentifier))
                    {
                        continue;
                    }

                    var protocol = GetProtocol(node);
                    inconsistentProductInformation.Add(new InconsistentProductInformation(protocol, node.Id,
                        node.ProductIdentifier));
                }
            }

            var productType = GetProductType(nodes);

            // A requested chassis is accepted only for Standalone or Tea2PlusT3. Otherwise an
            // error goes to the parent, and the result below is still built and sent.
            if (this.requestedChassisIdentifier != null && productType is not ProductType.Standalone
                    and not ProductType.Tea2PlusT3)
            {
                var exception = new InvalidRequestException(
                    "ChassisIdentifier is only allowed for standalone connections.");
                this.compositionProgress.MarkAsErrored();
                Context.Parent.Tell(new ErroredMessage(exception, this.compositionProgress));
            }

            // VIN and make come from the first node whose chassis equals the chosen one; the
            // result is null when none match.
            var productIdentifier = GetProductId(nodes, chassisIdentifier);

            if (chassisIdentifier != null)
            {
                // The model is left empty in this branch.
                var productInformation = new ProductInformation(
                    chassisIdentifier,
                    productIdentifier?.Vin,
                    productIdentifier?.Make,
                    string.Empty, productType, inconsistentProductInformation);

                productInformationResult = new IdentifyProductResult
                {
                    ProductInformation = productInformation,
                    Progress = this.compositionProgress.Value
                };
            }
            else if (HasJ1939 && !this.productInformationList.IsNullOrEmpty())
            {
                // Used only when no chassis was found, a J1939 connection exists and product
                // information was collected.
                productInformationResult = ApplyJ1939IdentificationRule();
            }
            else
            {
                // Fallback result that carries only the product type and the inconsistency list.
                var productInformation =
                    new ProductInformation(productType, inconsistentProductInformation);
                productInformationResult = new IdentifyProductResult
                {
                    ProductInformation = productInformation,
                    Progress = this.compositionProgress.Value
                };
            }

            Context.Parent.Tell(
                new ProdComIdentifyProductProgressMessage(this.compositionProgress, productInformationResult));
        }

        private IProtocol GetProtocol(INode node)
        {
            // Arms are tested in order, and each takes the protocol of the first connection of the
            // matching kind. CAN nodes fall back to the ISO 13400 connection when no CAN
            // connection exists, and any other node type throws.
            IProtocol protocol = node switch
            {
                IIso15765SovdNode => this.connectionInformationList.OfType<ISovdConnectionInformation>().First()
                    .Protocol,
                IIso15765CanNode => this.connectionInformationList.OfType<IIso15765CanConnectionInformation>().FirstOrDefault()
                    ?.Protocol ?? this.connectionInformationList.OfType<IIso13400ConnectionInformation>().First().Protocol,
                IJ1587Node => this.connectionInformationList.OfType<IJ1587ConnectionInformation>().First().Protocol,
                IJ1939Node => this.connectionInformationList.OfType<IJ1939ConnectionInformation>().First().Protocol,
                _ => throw new ArgumentOutOfRangeException(nameof(node))
            };
            return protocol;
        }

        private static IReadOnlyList<GroupedChassis> CreateGroupedChassis<TNode>(IReadOnlyList<TNode> nodes)
            where TNode : INode
        {
            // Nodes without a chassis identifier are left out of the denominator used by the
            // majority check.
            var validNodes = nodes.Where(n => n?.ProductIdentifier?.ChassisIdentifier is not null)
                .ToList();

            // Chassis IDs whose text is blank are dropped from the groups but still count in
            // validNodes.Count. Example: with 4 valid nodes and 3 sharing chassis C, C gets 75
            // percent, so there is no majority and no chassis is chosen. Since the threshold is
            // above 75 percent, at most one group can be the majority.
            return validNodes
                .Select(n => new { n, chassisId = n.ProductIdentifier.ChassisIdentifier })
                .Where(a => !string.IsNullOrWhiteSpace(a.chassisId.ToString()))
                .GroupBy(a => a.chassisId, a => a.n)
                .Select(g => new { g, isMajority = IsMajorityChassis(validNodes.Count, g.Count()) })
                .OrderByDescending(a => a.isMajority)
                .Select(a => new GroupedChassis { ChassisId = a.g.Key, Majority = a.isMajority })
                .ToList();
        }

        /// <summary>
        /// The arguments are doubles so the division is not truncated, as integer division would
        /// turn 3 / 4 into 0.
        /// </summary>
        private static bool IsMajorityChassis(double totalNodeCount, double occurrences)
        {
            var percentage = (occurrences / totalNodeCount) * 100.0;
            return percentage > MajorityRulePercentage;
        }

        private static IProductIdentifier? GetProductId(IReadOnlyList<INode> nodes, IChassisIdentifier? chassisId)
        {
            var node = nodes.FirstOrDefault(x => x.ProductIdentifier?.ChassisIdentifier?.Equals(chassisId) == true);
            return node?.ProductIdentifier;
        }

        /// <summary>
        /// Rules are checked in order and the first match decides.
        /// </summary>
        private ProductType GetProductType(IReadOnlyList<INode> nodes)
        {
            // No nodes, or (below) no connections, gives Unidentified before any other rule
            // applies.
            if (nodes.IsNullOrEmpty())
            {
                return ProductType.Unidentified;
            }

            var isTorronix = nodes.Any(n =>
            {
                var make = n?.ProductIdentifier?.Make;
                // Makes are matched case-insensitively against TorronixMakes.
                return !string.IsNullOrWhiteSpace(make) &&
                       TorronixMakes.Contains(make, StringComparer.OrdinalIgnoreCase);
            });

            if (this.connectionInformationList.IsNullOrEmpty())
            {
                return ProductType.Unidentified;
            }

            // A single node is typed only by its make: a make in TorronixMakes gives Standalone,
            // anything else NonTorronixGroup, whatever the connection.
            if (nodes.Count == 1)
            {
                return isTorronix ? ProductType.Standalone : ProductType.NonTorronixGroup;
            }

            // A single connection is typed by its kind; for ISO 15765 CAN, DoIP support decides
            // between Tea2PlusT2 and Tea2PlusT3.
            if (this.connectionInformationList.Count == 1)
            {
                var connection = this.connectionInformationList[0];

                return connection switch
                {
                    IIso13400ConnectionInformation =>
                        ProductType.Tea2PlusT3,
                    IIso15765CanConnectionInformation { IsDoipSupported: false } =>
                        ProductType.Tea2PlusT2,
                    IIso15765CanConnectionInformation { IsDoipSupported: true } =>
                        ProductType.Tea2PlusT3,
                    IJ1587ConnectionInformation =>
                        ProductType.Tea2PlusT1,
                    IJ1939ConnectionInformation =>
                        ProductType.Standalone,
                    ISovdConnectionInformation =>
                        ProductType.Tea2PlusT3,
                    _ => ProductType.Unidentified
                };
            }

            // With several connections, SOVD takes precedence, then ISO 15765 with J1587, then
            // J1587 with J1939, then ISO 15765 with J1939. For example, ISO 15765 with J1939 and
            // no Torronix make gives Standalone.
            if (HasSovd)
            {
                return ProductType.Tea2PlusT3;
            }

            if (HasIso15765 && HasJ1587)
            {
                return ProductType.Tea2PlusT2;
            }

            if (HasJ1587 && HasJ1939)
            {
                return isTorronix ? ProductType.Tea2PlusT1 : ProductType.Standalone;
            }

            if (HasIso15765 && HasJ1939)
            {
                return isTorronix ? ProductType.Tea2PlusT2 : ProductType.Standalone;
            }

            return ProductType.Unidentified;
        }
    }
}
