using ElvaRo.SharedKernel.Exceptions;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.Interfaces.Results;

/// <summary>
/// Represents the result of the identify product command.
/// ProductInformation contains the product description.
/// </summary>
public interface IIdentifyProductResult : IResult
{
  /// <summary>
  /// Errors collects problems that did not stop identification, separately from IResult.Error.
  /// </summary>
  IProductInformation ProductInformation { get; }
  IReadOnlyList<ExceptionBase> Errors { get; }
}
