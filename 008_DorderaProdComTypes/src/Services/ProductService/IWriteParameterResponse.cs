using System;
using Dordera.ProdCom.Types.Model.Parameter;

namespace Dordera.ProdCom.Types.Services.ProductService;

/// <summary>
/// This class holds information about the result of a parameter write attempt to a target node.
/// </summary>
public interface IWriteParameterResponse :
    // ReSharper disable once InconsistentNaming
    IEquatable<IWriteParameterResponse>,
    IResponse
{
    /// <summary>
    /// Holds the error, if any, from writing a parameter to the target node.
    /// </summary>
    public IWriteParameterError WriteParameterError { get; }
}
