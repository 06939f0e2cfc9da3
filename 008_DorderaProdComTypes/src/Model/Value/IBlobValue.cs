/*
 * Contract for a blob value whose content is a raw byte array.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Value;

public interface IBlobValue : IValue, IEquatable<IBlobValue>
{
    public byte[] Value { get; }
}
