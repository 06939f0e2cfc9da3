/*
 * Contract for a matrix value whose entries are other values, kept in list order.
 */
using System;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Value;

public interface IMatrixValue : IValue, IEquatable<IMatrixValue>
{
    public IReadOnlyList<IValue> ValueList { get; }
}
