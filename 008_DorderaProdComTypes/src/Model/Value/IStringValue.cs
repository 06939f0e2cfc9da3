/*
 * Contract for a value holding one string, which can be compared with other string values.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Value;

public interface IStringValue : IValue, IEquatable<IStringValue>
{
    public string Value { get; }
}
