using System.Collections.Generic;
using System;

namespace Dordera.ProdCom.Types.Model.Value
{
    /*
     * The InternalFlowDisplayDataType class is not hierarchically reflected in this Axis and Array hierarchical structure.
     * This is not straigthforward since not all InternalFlowDisplayDataTypes have a hierarchical structure.
     *
     * The following InternalFlowDisplayDataType values are mapped to an Axis with semantics -> Torronix.ProdCom.InternalFlowDisplayDataType
     * InternalFlowDisplayDataType.CURVE --> This one is never used in any implementation of IProdComValue_*Axis_Value (why not remove it?) theory is that in the latest implementations AxisValues got tracitonal's CurveValues characteristics
     * InternalFlowDisplayDataType.AXIS_XYVALUE
     * InternalFlowDisplayDataType.AXIS_VALUE
     *
     * The previous classes are implementing AxisValue but we might go further and implement a chain of classes to represent the Enriched Axis.
     */

    public interface IAxisValue : IValue, IEquatable<IAxisValue>
    {
        /// <summary>
        /// The axis points, in order.
        /// </summary>
        public IReadOnlyList<IValue> ValueList { get; }
    }
}
