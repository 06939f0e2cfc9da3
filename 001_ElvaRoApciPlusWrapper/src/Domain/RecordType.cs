/*
 * Kind of value record node, from primitive and struct through matrix dimension and axis.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public enum RecordType
    {
        Primitive = 0,
        Struct = 1,
        Array = 2,
        BitField = 3,
        Blob = 4,
        MatrixDimension = 5,
        MatrixDimensionLeaf = 6,
        Axis = 7,
    }
}
