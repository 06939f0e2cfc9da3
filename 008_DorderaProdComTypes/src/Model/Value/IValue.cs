/*
 * Base contract that each value interface here extends; it reports its kind through a ValueType
 * tag.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Value;

public interface IValue : IEquatable<IValue>
{
    public ValueType Type { get; }
}
