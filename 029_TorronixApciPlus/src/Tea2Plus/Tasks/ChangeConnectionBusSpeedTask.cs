/*
 * Maps a CAN baud-rate identifier to a numeric bus speed when the task is built. On execution it
 * writes that speed into the connection's adapter settings, applies the settings and marks the
 * task completed. Identifiers outside the four listed ones fail at construction, not at execution.
 */
using System;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>Represents a task that changes the bus speed of a tea2plus connection</summary>
    internal class ChangeConnectionBusSpeedTask : Task
    {
        private IConnection connection;
        private uint busSpeed;

        /// <summary>Constructor</summary>
        public ChangeConnectionBusSpeedTask(IConnection connection, BaudrateIdentifier busSpeed, int priority)
            : base(priority)
        {
            this.connection = connection;
            // Only the four CAN identifiers are accepted; for example CAN500000 stores 500000, and
            // any other value throws here, so no task with an unknown speed is ever created.
            switch (busSpeed)
            {
                case BaudrateIdentifier.CAN125000:
                    this.busSpeed = 125000;
                    break;
                case BaudrateIdentifier.CAN250000:
                    this.busSpeed = 250000;
                    break;
                case BaudrateIdentifier.CAN500000:
                    this.busSpeed = 500000;
                    break;
                case BaudrateIdentifier.CAN1000000:
                    this.busSpeed = 1000000;
                    break;
                default:
                    throw new Exception("Invalid Bus speed!");
            }
        }

        /// <summary>Executes the change bus speed task</summary>
        public override void Execute()
        {
            // Without settings there is nowhere to store the speed, so execution throws instead of
            // completing.
            if (connection.Settings == null)
            {
                throw new NotSupportedException(
                    "A situation that not is supported was encountered while trying change bus speed.");
            }

            connection.Settings.AdapterSettings.BusSpeed = busSpeed;
            // The previous line only assigns the speed to the settings object; ApplySettings
            // pushes it to the connection, and the task completes only after both steps.
            connection.ApplySettings();
            Set(TaskState.Completed);
        }
    }
}
