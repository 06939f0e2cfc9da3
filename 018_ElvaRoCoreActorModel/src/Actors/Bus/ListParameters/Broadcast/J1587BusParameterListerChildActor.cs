/*
 * Lists Tea2 parameters from J1587 nodes by turning each list input into an APCI+ request and
 * handing the resulting response streams to the base class. The broadcast path sends one
 * vehicle-wide request per input. The node path sends one request per input, aimed at the single
 * node that input names. Both paths create a fresh data source for each request, await requests
 * one after another, and return observables in input order.
 */
using INode = ElvaRo.Core.ValueObjects.NodeAggregate.INode;
using IParameter = ElvaRo.Core.ValueObjects.ParameterAggregate.IParameter;
using System.Reactive.Linq;

using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2;
using ElvaRo.ApciPlusWrapper.Commands.VehicleParameter.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.Core.ActorModel.Interfaces;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

using ParameterProperty = ElvaRo.Core.ValueObjects.ParameterAggregate.ParameterProperty;

namespace ElvaRo.Core.ActorModel.Actors.Bus.ListParameters.Broadcast;

/// <summary>
/// Tea2 bus parameter lister child actor.
/// </summary>
internal class J1587BusParameterListerChildActor : BusParameterListerChildActorBase<IMid, ITea2ParameterResponse> {
	/// <summary>
	/// Called once per request in both creation methods, so requests never share a data source.
	/// </summary>
	private readonly IDataSourceFactory _dataSourceFactory;

	/// <summary>
	/// Throws ArgumentNullException when dataSourceFactory is null; the remaining services go to
	/// the base class.
	/// </summary>
	public J1587BusParameterListerChildActor(IApciPlusService apciPlusService, IDataSourceFactory dataSourceFactory, IMapperService mapperService, ILogService logService) : base(apciPlusService, mapperService, logService) {
		ArgumentNullException.ThrowIfNull(dataSourceFactory);
		this._dataSourceFactory = dataSourceFactory;
	}

	/// <summary>
	/// Builds a new response carrying the input's values with only Progress replaced, so the input
	/// object itself is not modified.
	/// </summary>
	protected override ITea2ParameterResponse CloneResponse(ITea2ParameterResponse input, uint progress) {
		return new Tea2ParameterResponse {
			Cancelled = input.Cancelled,
			Error = input.Error,
			Fingerprints = input.Fingerprints,
			ParameterResults = input.ParameterResults,
			Progress = progress
		};
	}

	/// <summary>
	/// Leaves the parameters as they are for this bus type.
	/// </summary>
	protected override void FixNodeIdInParameters(IReadOnlyList<IParameter> parameters, IReadOnlyList<INode> nodes, INode requestedNode) {
		// Nothing to do here
	}

	/// <summary>
	/// Returns null rather than an empty list when inputs is null or empty.
	/// </summary>
	protected override async Task<IReadOnlyList<IObservable<ITea2ParameterResponse>>> CreateBroadcastObservables(IReadOnlyList<IListParameterInput> inputs, IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId, IReadOnlyList<INode> nodes, ParameterProperty parameterProperty, CancellationTokenSource cancellationTokenSource) {
		if (inputs.IsNullOrEmpty()) {
			return null;
		}

		List<IObservable<ITea2ParameterResponse>> observables = new List<IObservable<ITea2ParameterResponse>>(inputs.Count);
		// Only J1587 nodes reach the filter mapping, while the request's Vehicle below is mapped
		// from the full node list.
		List<IJ1587Node> validNodes = nodes.OfType<IJ1587Node>().ToList();
		foreach (IListParameterInput input in inputs) {
			IDataSource dataSource = this._dataSourceFactory.CreateDataSource(connectionInformation, productInformation);
			IFilterExpression<ITea2ParameterFilter> filterExpression = this.MapperService.Map<IFilterExpression<ITea2ParameterFilter>>(input, validNodes);

			Tea2VehicleParameterRequest request = new Tea2VehicleParameterRequest {
				Connection = connection,
				Vehicle = this.MapperService.Map<IVehicle>(nodes),
				Filter = filterExpression,
				Properties = this.MapperService.Map<ElvaRo.ApciPlusWrapper.Domain.ParameterProperty>(parameterProperty),
				DataSource = dataSource
			};

			// Each request is awaited before the next input is processed, so requests are issued
			// sequentially.
			IObservable<ITea2ParameterResponse> observable = await this.ApciPlusService.HandleAsync(request, cancellationTokenSource.Token);
			observables.Add(observable);
		}

		return observables;
	}

	/// <summary>
	/// Returns null rather than an empty list when inputs is null or empty.
	/// </summary>
	protected override async Task<IReadOnlyList<IObservable<ITea2ParameterResponse>>> CreateNodeObservables(IReadOnlyList<IListParameterInput> inputs, IConnection connection, IConnectionInformation connectionInformation, IProductInformation productInformation, string partnerId, IReadOnlyList<INode> nodes, ParameterProperty parameterProperty, CancellationTokenSource cancellationTokenSource) {
		if (inputs.IsNullOrEmpty()) {
			return null;
		}

		List<IObservable<ITea2ParameterResponse>> observables = new List<IObservable<ITea2ParameterResponse>>(inputs.Count);
		// Keyed by node Id; ToDictionary throws if two J1587 nodes share an Id.
		Dictionary<IMid, IJ1587Node> nodeCache = nodes.OfType<IJ1587Node>().ToDictionary(x => x.Id, x => x);
		foreach (IListParameterInput input in inputs) {
			// The cast throws InvalidCastException if an input's NodeId is not an IMid.
			IMid nodeId = (IMid)(object)input.NodeId;
			if (!nodeCache.ContainsKey(nodeId)) {
				// An input whose node is not among the J1587 nodes gets an empty stream, so the
				// output list stays aligned one-to-one with inputs.
				observables.Add(Observable.Empty<ITea2ParameterResponse>());
				continue;
			}

			IJ1587Node node = nodeCache[nodeId];
			// Stamps the resolved node onto every filter of this input before the filter is
			// mapped, which changes the caller's filter objects.
			input.ParameterFilters.ToList().ForEach(pf => pf.Node = node);

			// Unlike the broadcast request, this per-node request sets AbortOnError.
			Tea2ParameterRequest request = new Tea2ParameterRequest {
				Connection = connection,
				Node = this.MapperService.Map<ITea2Node>(node),
				Filter = this.MapperService.Map<IFilterExpression<ITea2ParameterFilter>>(input),
				Properties = this.MapperService.Map<ElvaRo.ApciPlusWrapper.Domain.ParameterProperty>(parameterProperty),
				DataSource = this._dataSourceFactory.CreateDataSource(connectionInformation, productInformation),
				AbortOnError = true
			};

			IObservable<ITea2ParameterResponse> observable = await this.ApciPlusService.HandleAsync(request, cancellationTokenSource.Token);
			observables.Add(observable);
		}

		return observables;
	}
}
