/*
 * Internal converter that takes an existing list-parameters result, received J1939 messages and a
 * PGN, and returns a list, so one call can produce several parameter results.
 */
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.J1939.Engine;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;

namespace ElvaRo.Core.J1939.Metadata;

internal interface IJ1939ParameterConverter
{
  IReadOnlyList<IListParametersResult> GetParameterValues(IListParametersResult parameterData, IReadOnlyList<IJ1939Message> messages, IPgn pgn);
}
