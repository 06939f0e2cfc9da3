/*
 * Attaches captions to queued ECU identifications, fetching captions for all their node names in
 * one call to the caption source. Identifications must be queued with Add before Execute runs. The
 * task is marked Busy while working and Completed afterwards, even when some captions are missing.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Tasks;
using Task = Torronix.ApciPlus.Architecture.Tasks.Task;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class NodeNameCaptionTask : Task
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(NodeNameCaptionTask)));

        private readonly INodeNameCaptionSource nodeNameCaptionSource;

        /// <summary>
        /// Keeps one entry per added identification, so a node name shared by two identifications
        /// appears twice in the request.
        /// </summary>
        private readonly List<NodeName> nodeNames = new List<NodeName>();

        private List<EcuIdentification> ids = new List<EcuIdentification>();

        public NodeNameCaptionTask(INodeNameCaptionSource nodeNameCaptionSource, int priority)
            : base(priority)
        {
            this.nodeNameCaptionSource = nodeNameCaptionSource;
        }

        public void Add(EcuIdentification identification)
        {
            nodeNames.Add(identification.NodeName);
            ids.Add(identification);
        }

        public override void Execute()
        {
            Set(TaskState.Busy);
            // A single batched lookup serves every queued identification.
            Dictionary<NodeName, NodeNameCaptions> captions = nodeNameCaptionSource.GetCaptions(nodeNames);
            foreach (EcuIdentification id in ids)
            {
                if (captions.TryGetValue(id.NodeName, out var nodeNameCaptions))
                {
                    id.NodeNameCaptions = nodeNameCaptions;
                    continue;
                }

                System.Exception exception = new NodeNameCaptionMissingException(nodeNameCaptionSource, id.NodeName);
                // With no matching entry, the captions are built from the logged missing-caption
                // error instead, so every identification still gets a value.
                id.NodeNameCaptions = new NodeNameCaptions(log.Error(exception));
            }
            Set(TaskState.Completed);
        }
    }
}
