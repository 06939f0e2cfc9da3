/*
 * Contract for a value holding one boolean, which can be compared with other boolean values.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Value;

public interface IBoolValue : IValue, IEquatable<IBoolValue>
{
    public bool Value { get; }
}
