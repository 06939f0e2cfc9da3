/*
 * Contract for a struct value that maps member names to nested values, so structures can nest.
 */
using System;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Value;

public interface IStructValue : IValue, IEquatable<IStructValue>
{
    public IReadOnlyDictionary<string, IValue> ValueMap { get; }
}
