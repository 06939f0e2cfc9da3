/*
 * Pairs two formulas, one converting internal to physical values and one converting back.
 */
using System;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    public interface ICompuMethod
        : IEquatable<ICompuMethod>
    {
        ICompuMethodFormula InternalToPhysicalFormula { get; }

        ICompuMethodFormula PhysicalToInternalFormula { get; }
    }
}
