/*
 * Freeze frame of a J1587 fault: one data entry per parameter plus a separate list of integer time
 * headers.
 */
using System.Collections.Generic;
using System;

namespace Dordera.ProdCom.Types.Model.Fault
{
    public interface IJ1587FaultFreezeFrame : IEquatable<IJ1587FaultFreezeFrame>
    {
        public IReadOnlyList<IJ1587FaultFreezeFrameData> Data { get; }

        public IReadOnlyList<int> TimeHeader { get; }
    }
}
