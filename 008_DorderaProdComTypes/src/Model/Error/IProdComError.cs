using System;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Error;

/// <summary>
///     An interface describing an error in the ProdCom service.
/// </summary>
public interface IProdComError : IEquatable<IProdComError>
{
    /// <summary>
    ///     Gets an error message intended for users.
    /// </summary>
    string Message { get; }

    /// <summary>
    ///     Gets the unique error code.
    /// </summary>
    int Code { get; }

    /// <summary>
    ///     Gets optional data corresponding to the error.
    /// </summary>
    IReadOnlyDictionary<string, string> Data { get; }
}
