/*
 * Lists parameters for a J1587 node by splitting the requested filters into groups by the kind of
 * parameter identifier they target, sending one Tea2 parameter request per group through the APCI+
 * service, and merging the response streams into one observable. The base class supplies the
 * service, mapper and logging, and the overrides here fill in its hooks. While requests are built,
 * the input's filter list is temporarily replaced, so the input object is shared mutable state for
 * the whole call.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using IParameter = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using IConnectionInformation = ElvaRo.Core.ValueObjects.ArchitectureAggregate.IConnectionInformation;
using IMid = ElvaRo.Core.ValueObjects.NodeAggregate.IMid;
using ParameterProperty = ElvaRo.Core.ValueObjects.ParameterAggregate.ParameterProperty;
using IDoid = ElvaRo.Core.ValueObjects.ParameterAggregate.IDoid;
using IPid = ElvaRo.Core.ValueObjects.ParameterAggregate.IPid;
using IPpid = ElvaRo.Core.ValueObjects.ParameterAggregate.IPpid;

namespace ElvaRo.Core.ActorModel.Actors.Node.ListParameters;

internal class J1587NodeParameterListerActor : NodeParameterListerActorBase<IMid, ITea2ParameterResponse>
{
    /// <summary>
    /// Builds a fresh data source for each request from the connection and product information.
    /// </summary>
    private readonly IDataSourceFactory dataSourceFactory;

    public J1587NodeParameterListerActor(IApciPlusService apciPlusService, IDataSourceFactory dataSourceFactory,
        IMapperService mapperService, ILogService logService) : base(apciPlusService, mapperService, logService)
    {
        ArgumentNullException.ThrowIfNull(dataSourceFactory);
        this.dataSourceFactory = dataSourceFactory;
    }

    /// <summary>
    /// Copies every field except Progress by reference, so the clone shares the fingerprint and
    /// result collections with the input.
    /// </summary>
    protected override ITea2ParameterResponse CloneResponse(ITea2ParameterResponse input, uint progress)
    {
        return new Tea2ParameterResponse
        {
            Cancelled = input.Cancelled,
            Error = input.Error,
            Fingerprints = input.Fingerprints,
            ParameterResults = input.ParameterResults,
            Progress = progress
        };
    }

    /// <summary>
    /// Left empty, so the parameters are returned unchanged here.
    /// </summary>
    protected override void FixNodeIdInParameters(IReadOnlyList<IParameter> parameters, INode node)
    {
    }

    protected override async Task<IObservable<ITea2ParameterResponse>> CreateNodeObservable(IListParameterInput input,
        IConnection connection, IConnectionInformation connectionInformation,
        IProductInformation productInformation, string partnerId, INode node,
        ParameterProperty parameterProperty, CancellationTokenSource cancellationTokenSource)
    {
        // A null input gives a null observable instead of an exception.
        if (input == null)
        {
            return null;
        }

        // ToList copies only the list; the filter objects themselves get the node assigned.
        input.ParameterFilters.ToList().ForEach(pf => pf.Node = node);

        var parameterFiltersByType = GroupParameterFiltersByType(input.ParameterFilters);
        // Kept so the full filter list can be restored once every group has been mapped.
        var allParameterFilters = input.ParameterFilters;

        var observables = new List<IObservable<ITea2ParameterResponse>>();

        // The shared input is overwritten with each group's filters before mapping, so each
        // request carries only one kind of identifier; after the loop the input gets all its
        // filters back.
        foreach (var kvp in parameterFiltersByType)
        {
            ((ListParameterInput)input).ParameterFilters = kvp.Value;

            var request = new Tea2ParameterRequest
            {
                Connection = connection,
                Node = MapperService.Map<ITea2Node>(node),
                Filter = MapperService.Map<IFilterExpression<ITea2ParameterFilter>>(input),
                Properties = MapperService.Map<ElvaRo.ApciPlusWrapper.Domain.ParameterProperty>(parameterProperty),
                DataSource = dataSourceFactory.CreateDataSource(connectionInformation, productInformation),
                AbortOnError = true
            };

            // Requests are sent one after another, each yielding its own response stream.
            var response = await ApciPlusService.HandleAsync(request, cancellationTokenSource.Token);

            observables.Add(response);
        }

        ((ListParameterInput)input).ParameterFilters = allParameterFilters;

        // Merge interleaves items from all groups as they arrive; with no filters the list is
        // empty and the merged stream completes without items.
        return observables.Merge();
    }

    /// <summary>
    /// Example: a DOID id filter, a PID id filter and a policy flags filter give two groups, IDoid
    /// with two filters and IPid with one, so two requests are sent.
    /// </summary>
    private static Dictionary<Type, IReadOnlyList<IListParameterFilter>> GroupParameterFiltersByType(
        IReadOnlyList<IListParameterFilter> parameterFilters)
    {
        return parameterFilters
            .GroupBy(pf =>
            {
                switch (pf)
                {
                    case IParameterIdFilter { ParameterId: IDoid }:
                        return typeof(IDoid);
                    // Policy flags filters join the DOID group, so they travel in the same request
                    // as DOID id filters.
                    case IPolicyFlagsFilter:
                        return typeof(IDoid);
                    case IParameterIdFilter { ParameterId: IPid }:
                        return typeof(IPid);
                    case IParameterIdFilter { ParameterId: IPpid }:
                        return typeof(IPpid);
                    default:
                        // Any other filter is keyed by its runtime type, so each such class gets
                        // its own request.
                        return pf.GetType();
                }
            })
            .ToDictionary(g => g.Key, g =>
            {
                // Materializes the group into a list so it can be assigned back to the input as a
                // read-only list.
                var list = new List<IListParameterFilter>();
                list.AddRange(g);
                return (IReadOnlyList<IListParameterFilter>)list;
            });
    }
}
