/*
 * One captured freeze-frame value, paired with a flag telling whether that value is valid.
 */
using System;
using Dordera.ProdCom.Types.Model.Value;

namespace Dordera.ProdCom.Types.Model.Fault
{
    public interface IJ1587FaultFreezeFrameValue : IEquatable<IJ1587FaultFreezeFrameValue>
    {
        public IValue Value { get; }

        public bool IsValid { get; }
    }
}
