/*
 * Public input for a Tea2 on-vehicle test: connection, data source, fingerprint, node, value,
 * command type and manual-stop flag, which the handler maps into the internal APCI request.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Commands.OnVehicleTest.Tea2;

public class Tea2OnVehicleTestRequest : IRequest<ITea2OnVehicleTestResponse>
{
    public IConnection Connection { get; set; } = default!;
    public IDataSource DataSource { get; set; } = default!;
    public ITea2Fingerprint Fingerprint { get; set; } = default!;
    public ITea2Node Tea2Node { get; set; } = default!;
    public IValueRecord Value { get; set; }
    public PcmdType Pcmd { get; set; } = default!;
    public bool RequiresManualStop { get; set; }
}
