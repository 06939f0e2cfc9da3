// ElvaRo.Core.ActorModel's J1587 node normal-mode setter throws it when a node reports its login status as unknown.
using System;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    [ErrorCode(30027)]
    [Serializable]
    public class LoginStatusUnknownException : ProdComException
    {
        public LoginStatusUnknownException(INodeId nodeId)
            : base($"The login status of node {nodeId} is unknown.")
        {
        }
    }
}
