/*
 * Traffic result: a bus-quiet flag and an optional map from int MID to uint message count.
 */
namespace ElvaRo.Core.Interfaces.Results;

internal interface ITrafficRequestResult : IResult
{
  public bool BusQuiet { get; }
  public IReadOnlyDictionary<int, uint>? MidsWithMessageCount { get; }
}
