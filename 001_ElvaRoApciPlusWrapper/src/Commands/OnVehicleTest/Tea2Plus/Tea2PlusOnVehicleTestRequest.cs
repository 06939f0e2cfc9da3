/*
 * Public input for a Tea2Plus on-vehicle test request. Priority has no setter, so it stays 0.
 */
using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2Plus;

public class Tea2PlusOnVehicleTestRequest : IRequest<ITea2PlusOnVehicleTestResponse>
{
    public int Priority { get; }
    public IConnection Connection { get; set; } = default!;
    public IDataSource DataSource { get; set; } = default!;
    public IFilter? Filter { get; set; }
    public TestProperty? Properties { get; set; }
    public ITea2PlusNode Node { get; set; } = default!;
}
