/*
 * Request data for a Tea2 vehicle parameter read: connection, priority, fingerprint, parameter
 * context, data source, vehicle and abort flags. Filter and Properties are optional, and
 * ITea2ParameterResponse is the response type.
 */
using ElvaRo.ApciPlusWrapper.Commands.Parameter.Tea2;
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleParameter.Tea2;

public class Tea2VehicleParameterRequest : IRequest<ITea2ParameterResponse>, IVehicleParameterRequest<ITea2ParameterFilter>
{
    public IFilterExpression<ITea2ParameterFilter>? Filter { get; set; }
    public IConnection Connection { get; set; }
    public int Priority { get; set; }
    public IFingerprint Fingerprint { get; set; }
    public IParameterContext ParameterContext { get; set; }
    public IDataSource DataSource { get; set; }
    public ParameterProperty? Properties { get; set; }
    public bool AbortOnError { get; set; }
    public IVehicle Vehicle { get; set; }
    public bool AbortOnAdapterError { get; set; }
}
