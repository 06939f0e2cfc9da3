/*
 * Identifies a chassis by a series string together with a number string.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Node
{
    public interface IChassisIdentifier : IEquatable<IChassisIdentifier>
    {
        public string Series { get; }

        public string Number { get; }
    }
}
