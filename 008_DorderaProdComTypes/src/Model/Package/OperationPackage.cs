/*
 * Holds one operation of a package: its id, display text, request string, optional response,
 * status and optional extra key/value data.
 */
using Dordera.ProdCom.Types.Infrastructure;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Package;

public class OperationPackage : ValueObjectBase<OperationPackage, IOperationPackage>, IOperationPackage
{
    public string Id { get; set; } = default!;

    public string DisplayText { get; set; } = default!;

    public string Request { get; set; } = default!;

    /// <summary>
    /// Null when no response is set.
    /// </summary>
    public string? Response { get; set; }

    public OperationPackageStatus Status { get; set; }

    /// <summary>
    /// Declared nullable and initialized with default!, so it starts null.
    /// </summary>
    public IReadOnlyDictionary<string, string>? ExtraInformation { get; set; } = default!;
}
