/*
 * Handles DoIP TCP routing activation and authentication. Activation is started or sent with a
 * RoutingActivationType, and authentication requests carry a SecurityAccessType and data. Replies
 * arrive through RoutingResponse and AuthenticationResponse, and TcpActivated and IsActivated
 * expose the activated state.
 */
using System;
using Torronix.ApciPlus.DoIP.Iso13400.Messages;

namespace Torronix.ApciPlus.DoIP.Iso13400
{
    internal interface IIso13400Tcp
    {
        void StartRoutingActivator(RoutingActivationType initialRoutingActivationType);
        void SendAuthenticationRequest(SecurityAccessType securityAccessType, byte[] securityData);
        event Iso13400TesterCarrier.RoutingActivationResponseDelegate RoutingResponse;
        event Iso13400TesterCarrier.AuthenticationResponseDelegate AuthenticationResponse;

        bool IsActivated { get; }
        event Action TcpActivated;
        void SendRoutingActivation(RoutingActivationType routingActivationType);
    }
}
