using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.J1587;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.ActorModel.Interfaces;

/// <summary>
/// Reads the freeze frames of J1587 faults: which parameters to read, the values read, and the
/// faults filled with them.
/// </summary>
internal interface IFreezeFrameService
{
    IReadOnlyList<IListParameterInput> GetListParameterInputs(
        IConnectionInformation connectionInformation,
        IProductInformation productInformation,
        IReadOnlyList<IJ1587Fault> faultList,
        IReadOnlyList<IJ1587Node> nodes);

    void UpdateParameterResult(IMid nodeId, string parameterCode, IParameter? parameterValue);

    void SetFreezeFramesIntoFaultList(IReadOnlyList<IJ1587Fault> faultList, IJ1587Node node);
}
