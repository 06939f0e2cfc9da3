/*
 * Lists the parameters of an ISO 15765 node by building a Tea2Plus parameter request and passing
 * it to the APCI-plus service, which returns an observable of responses. The class overrides three
 * hooks of its base: creating that observable, copying a response with a new progress value, and
 * rewriting node ids in returned parameter values. In the rewrite, values addressed by the node's
 * physical address are renamed to the node's name, then values without any node id receive the
 * node's id.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using INodeName = ElvaRo.Core.ValueObjects.NodeAggregate.INodeName;
using System.Collections.Concurrent;
using Akka.Actor;
using Akka.DependencyInjection;
using AutoMapper;
using ElvaRo.ApciPlusWrapper.Commands;
using ElvaRo.ApciPlusWrapper.Commands.Parameter;
using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using IParameter = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameter;
using ParameterProperty = ElvaRo.Core.ValueObjects.ParameterAggregate.ParameterProperty;
using ApciParameterProperty = ElvaRo.ApciPlusWrapper.Domain.ParameterProperty;
using INodeId = ElvaRo.Core.ValueObjects.NodeAggregate.INodeId;
using ParameterAccessType = ElvaRo.ApciPlusWrapper.Domain.ParameterAccessType;

namespace ElvaRo.Core.ActorModel.Actors.Node.ListParameters;

/// <summary>
///     Manages the listing of parameters for an Iso15765 node.
/// </summary>
internal class Iso15765NodeParameterListerActor : NodeParameterListerActorBase<INodeName, ITea2PlusParameterResponse>
{
    /// <summary>
    /// Builds a fresh data source for each request from the connection and product information.
    /// </summary>
    private readonly IDataSourceFactory dataSourceFactory;
    /// <summary>
    /// Supplies the preferred access type, which is mapped into each request.
    /// </summary>
    private readonly InternalOptions internalOptions;

    /// <summary>
    ///     Constructs a Iso15765NodeParameterListerActor.
    /// </summary>
    public Iso15765NodeParameterListerActor(IApciPlusService apciPlusService, IDataSourceFactory dataSourceFactory, IMapperService mapperService, ILogService logService, InternalOptions internalOptions) : base(apciPlusService, mapperService, logService)
    {
        ArgumentNullException.ThrowIfNull(dataSourceFactory);

        this.dataSourceFactory = dataSourceFactory;
        this.internalOptions = internalOptions;
    }

    /// <inheritdoc />
    protected override ITea2PlusParameterResponse CloneResponse(ITea2PlusParameterResponse input, uint progress) => new Tea2PlusParameterResponse
    {
        Cancelled = input.Cancelled,
        Error = input.Error,
        Fingerprints = input.Fingerprints,
        ParameterResults = input.ParameterResults,
        Progress = progress
    };

    /// <inheritdoc />
    protected override void FixNodeIdInParameters(IReadOnlyList<IParameter> parameters, INode node)
    {
        // Returns early on a null or empty list or a null node, so nothing is touched.
        if (parameters.IsNullOrEmpty() || node is null)
        {
            return;
        }

        // Only ISO 15765 CAN units carry a physical address to match against, so other unit kinds
        // skip the rename step.
        if (node is IIso15765CanNode iso15765Node)
        {
            // Built from the node's address so it can be compared through Equals with each value's
            // physical-address node id.
            var physicalAddress = new PhysicalAddressNodeId { PhysicalAddress = iso15765Node.PhysicalAddress };

            // Collects list outputs from every parameter whose node id is a physical-address id
            // equal to this node's. For example, with node address 5, a value addressed 5 is kept
            // and one addressed 6 is skipped. ToList gathers the matches before their NodeId is
            // overwritten.
            var listParameterOutputs
                = parameters.SelectMany(p => p.ParameterValues.OfType<ListParameterOutput>()
                                              .Select(pv => new
                                                            {
                                                                Parameter = p,
                                                                ParameterValue = pv
                                                            }))
                            .Where(a => a.ParameterValue.NodeId is IPhysicalAddressNodeId)
                            .Select(a => new
                                         {
                                             Extended = a,
                                             Master = (IPhysicalAddressNodeId)a.ParameterValue.NodeId
                                         })
                            .Where(a => a.Master.Equals(physicalAddress))
                            .Select(a => new
                                         {
                                             a.Extended.ParameterValue,
                                             a.Master
                                         })
                            .ToList();

            foreach (var listParameterOutput in listParameterOutputs)
            {
                // The node name must also implement INodeId; otherwise this cast throws
                // InvalidCastException.
                listParameterOutput.ParameterValue.NodeId = (INodeId)iso15765Node.NodeName;
            }
        }

        if (node is not null)
        {
            // Runs after the rename, so only values still lacking a node id are filled with
            // node.Id, and renamed values keep the name. This covers nodes of every kind, not just
            // CAN ones.
            parameters.SelectMany(p => p.ParameterValues.OfType<ListParameterOutput>()
                                        .Select(pv => new
                                                      {
                                                          Parameter = p,
                                                          ParameterValue = pv
                                                      }))
                      .Where(a => a.ParameterValue.NodeId is null)
                      .Select(a => new
                                   {
                                       a.ParameterValue
                                   })
                      .ToList()
                      .ForEach(p => p.ParameterValue.NodeId = node.Id);
        }
    }

    /// <inheritdoc />
    protected override async Task<IObservable<ITea2PlusParameterResponse>> CreateNodeObservable(IListParameterInput input, IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId, INode node, ParameterProperty parameterProperty, CancellationTokenSource cancellationTokenSource)
    {
        // A null input yields a null result rather than an observable.
        if (input is null)
        {
            return null;
        }

        // Assigns the node to each filter before the mapper builds the filter expression from the
        // input and node. This changes the caller's filter objects in place.
        input.ParameterFilters.ToList()
             .ForEach(pf => pf.Node = node);

        // Requests translated texts, definition, binding and value for each parameter, with
        // AbortOnError set to false. The access type comes from the internal options.
        var request = new Tea2PlusParameterRequest
        {
            Connection = connection,
            Node = MapperService.Map<ITea2PlusNode>(node),
            Filter = MapperService.Map<IFilterExpression<ITea2PlusParameterFilter>>(input, node),
            Properties = ApciParameterProperty.TranslatedTexts | ApciParameterProperty.Definition | ApciParameterProperty.Binding | ApciParameterProperty.Value,
            DataSource = dataSourceFactory.CreateDataSource(connectionInformation, productInformation),
            AbortOnError = false,
            PreferredAccessType = MapperService.Map<ParameterAccessType>(internalOptions.PreferredAccessType)
        };

        // A fingerprint is mapped only when a non-blank partner id is given; otherwise the request
        // has none.
        if (!string.IsNullOrWhiteSpace(partnerId))
        {
            request.Fingerprint = MapperService.Map<ITea2PlusFingerprint>(partnerId);
        }

        // Cancelling the supplied source cancels the service call through its token.
        return await ApciPlusService.HandleAsync(request, cancellationTokenSource.Token);
    }
}
