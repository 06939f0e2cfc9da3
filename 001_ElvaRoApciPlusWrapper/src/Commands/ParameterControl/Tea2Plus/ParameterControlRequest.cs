/*
 * Carries a Tea2Plus parameter-control command, whose InputOutput supplies the parameter code used
 * to find metadata and a DID-access binding, plus the value to write. The response adds the
 * control results, progress, cancellation flag, error and the fingerprints keyed by node id.
 */
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterControl.Tea2Plus;

public class Tea2PlusParameterControlRequest : IRequest<ITea2PlusParameterControlResponse>
{
    public int Priority { get; set; } = 0;
    public ControlAction Action { get; set; }
    public IConnection Connection { get; set; } = default!;
    public IDataSource DataSource { get; set; } = default!;
    public IFingerprint Fingerprint { get; set; } = default!;
    public ITea2PlusParameter InputOutput { get; set; } = default!;
    public ITea2PlusNode Node { get; set; } = default!;
}

public class Tea2PlusParameterControlResponse : ITea2PlusParameterControlResponse, IParameterControlResponse, IProgressResponse, IResponse
{
    public IParameterControlResults? ParameterControlResults { get; set; }
    public uint Progress { get; set; }
    public bool? Cancelled { get; set; }
    public ApciPlusWrapperException? Error { get; set; }
    public IReadOnlyDictionary<ITea2PlusNodeId, IReadOnlyList<IFingerprint>>? Fingerprints { get; set; }
}
