using Torronix.ApciPlus.Architecture.Security;
using Torronix.ApciPlus.Architecture.Sessions;
using Torronix.ApciPlus.CommunicationBroking;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Tea2Plus
{
    /// <summary>
    /// The shared services that commands, tasks and handlers reach without a container.
    /// <see cref="Tea2PlusBootstrapper.Initialize"/> sets them once from the service provider; a
    /// service read before that throws <see cref="Tea2PlusContextNotInitializedException"/>.
    /// </summary>
    public static class Tea2PlusContext
    {
        private static ICommunicationBroker? communicationBroker;
        private static ISessionManager? sessionManager;
        private static ISecurityManager? securityManager;

        public static ICommunicationBroker CommunicationBroker
        {
            get => communicationBroker ?? throw new Tea2PlusContextNotInitializedException(nameof(CommunicationBroker));
            internal set => communicationBroker = value;
        }

        public static ISessionManager SessionManager
        {
            get => sessionManager ?? throw new Tea2PlusContextNotInitializedException(nameof(SessionManager));
            internal set => sessionManager = value;
        }

        internal static ISecurityManager SecurityManager
        {
            get => securityManager ?? throw new Tea2PlusContextNotInitializedException(nameof(SecurityManager));
            set => securityManager = value;
        }
    }
}
