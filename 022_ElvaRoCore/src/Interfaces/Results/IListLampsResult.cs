/*
 * Lamp listing result; Lamps may be null, so check it before use.
 */
using ElvaRo.Core.ValueObjects.FaultAggregate;

namespace ElvaRo.Core.Interfaces.Results;

public interface IListLampsResult : IResult
{
  ILamps? Lamps { get; }
}
