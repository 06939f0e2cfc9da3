using System;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Value;

namespace Dordera.ProdCom.Types.Model.Routine
{
    /*
     * If there are more protocols then ISO14229 & J1587, labels ISO14229 & J1587  can be merged to generic label PlugAndPlay.
     * This way no other refactoring needed if there new protocols.
     */

    public interface IRoutineSpecification : IEquatable<IRoutineSpecification>
    {
        /// <summary>
        /// Picks which derived specification applies.
        /// </summary>
        public CommunicationProtocol CommunicationProtocol { get; }

        /// <summary>
        /// Unit the routine runs on.
        /// </summary>
        public INode Node { get; }

        /// <summary>
        /// Partner name for the routine.
        /// </summary>
        public string PartnerIdentifier { get; }

        /// <summary>
        /// Input value for the routine.
        /// </summary>
        public IValue Value { get; }
    }
}
