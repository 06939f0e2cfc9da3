/*
 * Pairs a J1939 fault's properties with its regulated DTC counts in one holder; both are set once
 * in the constructor and expose only getters.
 */
using ElvaRo.Core.ValueObjects.FaultAggregate.J1939;

namespace ElvaRo.Core.J1939.Engine
{
    class J1939FaultSpecification
    {
        public J1939FaultProperties FaultProperty { get; }
        public J1939RegulatedDtcCounts RegulatedDtcCounts { get; }

        public J1939FaultSpecification(
            J1939FaultProperties faultProperty,
            J1939RegulatedDtcCounts regulatedDtcCounts)
        {
            FaultProperty = faultProperty;
            RegulatedDtcCounts = regulatedDtcCounts;
        }
    }
}
