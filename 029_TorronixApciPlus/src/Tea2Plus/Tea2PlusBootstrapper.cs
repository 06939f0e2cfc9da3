using System;
using Microsoft.Extensions.DependencyInjection;
using Torronix.ApciPlus.Architecture.Security;
using Torronix.ApciPlus.Architecture.Sessions;
using Torronix.ApciPlus.CommunicationBroking;

namespace Torronix.ApciPlus.Tea2Plus
{
    /// <summary>
    /// Copies the container's broker, session manager and security manager into
    /// <see cref="Tea2PlusContext"/>. Each must be registered, or GetRequiredService throws.
    /// </summary>
    public static class Tea2PlusBootstrapper
    {
        public static void Initialize(IServiceProvider serviceProvider)
        {
            Tea2PlusContext.CommunicationBroker = serviceProvider.GetRequiredService<ICommunicationBroker>();
            Tea2PlusContext.SessionManager = serviceProvider.GetRequiredService<ISessionManager>();
            Tea2PlusContext.SecurityManager = serviceProvider.GetRequiredService<ISecurityManager>();
        }
    }
}
