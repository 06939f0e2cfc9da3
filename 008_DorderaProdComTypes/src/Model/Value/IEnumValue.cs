/*
 * Contract for an enumeration value, stored as a 64-bit integer rather than as an enum type.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Value;

public interface IEnumValue : IValue, IEquatable<IEnumValue>
{
    public long Value { get; }
}
