using System.Collections.Generic;
using System;

namespace Dordera.ProdCom.Types.Model.Value
{
    /// <summary>
    /// Array of values; each item is itself a value.
    /// </summary>
    public interface IArrayValue : IValue, IEquatable<IArrayValue>
    {
        /*
         * ArrayValueProperty[] from old flow has being replaced by List<Value>
         * API for min max needs to be decided (same as AxisValue or different?)
         * Units is a hack from flow to support parameter conversions, need to be move to ValueMetaData
         *
         * Array<Measurement<UINT8>, 5>
         * --> see IMeasurementValue and IProdComValue
         */

        public IReadOnlyList<IValue> ValueList { get; }
    }
}
