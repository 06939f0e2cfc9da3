using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Parameter;

namespace Dordera.ProdCom.Types.Model.Fault
{
    /// <summary>
    /// One parameter in a freeze frame, with a value per captured frame.
    /// </summary>
    public interface IJ1587FaultFreezeFrameData : IEquatable<IJ1587FaultFreezeFrameData>
    {
        /* An IJ1587FaultFreezeFrameData is represented by a ParameterIdentifier,
         * with the Value the values from the freezeframe
         */

        public IParameterIdentifier ParameterIdentifier { get; }

        // For T2+ Rario the Values represent the values from the different timeframes during the freezeframe
        public IReadOnlyList<IJ1587FaultFreezeFrameValue> Values { get; }
    }
}
