/*
 * Owns the per-connection, per-node security objects and the time monitor their targets report to.
 * The constructor hands a fresh monitor to NodeSecurityTarget's static state and gives the
 * collection CreateSecurity as its factory. Leaving an extended session resets either all
 * securities of the connection or only the one for the addressed node, and a closed connection
 * disposes its entries.
 */
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.Security;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;
using Security = Torronix.ApciPlus.Architecture.Security.Security;

namespace Torronix.ApciPlus.Tea2Plus.Securities
{
   /// <summary>
   /// SecurityManager is used to login and logout each node, and to reset and return all node securities.
   /// <para>It also contains all information about node security</para>
   /// </summary>
   internal class SecurityManager : ISecurityManager, IMonitorable
   {
      public TimeMonitor Monitor { get; private set; }

      internal SecurityManager()
      {
         // NodeSecurityTarget's monitor is static, so a second SecurityManager replaces the
         // monitor used by all targets. Clearing the flag makes the next target register its slots
         // on this monitor.
         Monitor = new TimeMonitor(0, 0, "Security management");
         NodeSecurityTarget.Monitor = Monitor;
         NodeSecurityTarget.isMonitoringInitialized = false;

         NodeSecurities = new SecurityCollection<IConnection, INode>(new CreateSecurityDelegate<IConnection, INode>(CreateSecurity));
      }

      ISecurityCollection<IConnection, INode> ISecurityManager.NodeSecurities
      {
         get { return NodeSecurities; }
      }

      public SecurityCollection<IConnection, INode> NodeSecurities { get; private set; }

      public void ResetAllNodeSecurities(IConnection connection)
      {
         foreach (Security security in NodeSecurities[connection])
         {
            security.ResetSecurity();
         }
      }

      Security CreateSecurity(IConnection connection, INode node)
      {
         // The tester address for the connection becomes SA and the priority is 0. The node and
         // its id must be Tea2Plus types, or the casts throw InvalidCastException.
         Security retVal = new Security(new NodeSecurityTarget(ConnectionToAddress<TesterAddress>.Instance.Get(connection), connection, (Tea2PlusNodeId)node.Id, (Tea2PlusNode)node, 0));
         connection.Closed += NotifyClosed;

         return retVal;
      }

      public void LeaveExtendedSession(IConnection connection, SessionTarget sessionTarget)
      {
         if (connection == null)
         {
            return;
         }

         // A functional target addresses all nodes, so every security on the connection is reset.
         if (sessionTarget.TargetType == TAType.Functional)
         {
            ResetAllNodeSecurities(connection);
         }
         else
         {
            // A new node built from the target address serves as the lookup key. If the connection
            // has no securities or the node has none, nothing is reset.
            Tea2PlusNode node = new Tea2PlusNode(new Tea2PlusNodeId(sessionTarget.TargetAddress));
            Security security = NodeSecurities[connection]?[node];
            if (security == null)
            {
               return;
            }
            security.ResetSecurity();
         }
      }

      void NotifyClosed(IConnection connection)
      {
         // Closing the connection releases its entries from the collection.
         NodeSecurities.Dispose(connection);
      }

   }
}
