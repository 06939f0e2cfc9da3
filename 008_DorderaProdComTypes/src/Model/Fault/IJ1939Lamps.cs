/*
 * Groups the four J1939 lamp states (malfunction indicator, amber warning, red stop, protect)
 * reported for one node, which is named by its J1939 node identifier.
 */
using Dordera.ProdCom.Types.Model.Node;
using System;

namespace Dordera.ProdCom.Types.Model.Fault
{
    public interface IJ1939Lamps : IEquatable<IJ1939Lamps>
    {
        public IJ1939NodeIdentifier NodeIdentifier { get; }

        public IJ1939Lamp MalfunctionIndicatorLamp { get; }

        public IJ1939Lamp AmberWarningLamp { get; }

        public IJ1939Lamp RedStopLamp { get; }

        public IJ1939Lamp ProtectLamp { get; }
    }
}
