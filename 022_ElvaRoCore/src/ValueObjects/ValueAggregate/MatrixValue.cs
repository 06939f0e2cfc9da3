/*
 * Matrix-typed value that holds an ordered list of nested values, with Type fixed to Matrix.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.ValueAggregate;

public class MatrixValue : ValueObjectBase<MatrixValue, IMatrixValue, IValue>, IMatrixValue
{
    public IReadOnlyList<IValue> ValueList { get; set; } = default!;

    public ValueType Type { get; } = ValueType.Matrix;
}
