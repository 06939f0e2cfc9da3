using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>
    /// Changes the bus baud rate in three steps: verify the rate with the node, tell it to switch,
    /// then retune the local connection.
    /// </summary>
    internal class ChangeBusSpeedTask : SequentialTaskSet
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(ChangeBusSpeedTask)));

        public ChangeBusSpeedTask(IDiagnosticServices appLayer, AI ai, BaudrateIdentifier busSpeed, int priority)
            : base(priority)
        {
            //LinkControlTask need at least NormalDiagnosticComm diagnostic services 
            //to send or receive messages
            Communication.IConnection connection = Tea2PlusContext.CommunicationBroker.GetConnection(appLayer);
            // The connection is needed for the last step, so a missing one fails at construction,
            // before anything is sent.
            if (connection == null)
                throw new System.Exception("Can't find Connection from applayer!");

            LinkControlTask verifyBaudrateTask =
                new LinkControlTask(appLayer, ai,
                    LinkControlType.verifyBaudrateTransitionWithFixedBaudrate, (int)busSpeed, false, priority);
            this.Add(verifyBaudrateTask);
            // Stops the sequence before the switch command unless exactly one node confirmed the
            // new rate.
            this.Add(new Cliff<LinkControlTask>(verifyBaudrateTask, EvaluateLinkControlResult));

            //After executing the above link control, application layer must do following
            //1. link layer must call code to set its bus speed first
            //2. application layer then constructs the link control transition,
            //   this message is sent at old baudrate again
            LinkControlTask transitionBaudrateTask =
                new LinkControlTask(appLayer, ai,
                    LinkControlType.transitionBaudrate, 0, true, priority);
            this.Add(transitionBaudrateTask);

            //Set the bus speed of application layer communicating layer last, since this
            //would not cancel the transmitted but not confirmed frames in one on the layers in the chain,
            //thus leading to problems with further communication.
            ChangeConnectionBusSpeedTask connectionTask =
                new ChangeConnectionBusSpeedTask(connection, busSpeed, priority);
            this.Add(connectionTask);
        }

        private void EvaluateLinkControlResult(ITask task)
        {
            LinkControlTask linkControlTask = task as LinkControlTask;
            if (linkControlTask == null)
            {
                throw task.Exception ?? new System.Exception("The evaluation of the LinkControlTask failed.");
            }
            else
            {
                // Zero confirmations, or more than one, both count as failure here.
                if (linkControlTask.confirmCounter != 1)      // If no node responds
                {
                    throw log.Error(new BusSpeedChangeException("The bus speed could not be changed because the node did not respond."));
                }
            }
        }
    }
}
