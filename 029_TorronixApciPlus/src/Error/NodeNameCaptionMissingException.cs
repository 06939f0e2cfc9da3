/*
 * Raised when a node name has no caption in a caption source. Both the source and the node name
 * are kept as properties.
 */
using System;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Error
{
    public class NodeNameCaptionMissingException : Exception
    {
        internal NodeNameCaptionMissingException(INodeNameCaptionSource dataSource, NodeName nodeName)
            : base(CreateMessage(dataSource, nodeName))
        {
            DataSource = dataSource;
            NodeName = nodeName;
        }

        public INodeNameCaptionSource DataSource { get; private set; }

        public NodeName NodeName { get; private set; }

        private static string CreateMessage(INodeNameCaptionSource dataSource, NodeName nodeName)
        {
            // Only the node name goes into the text; the data source is accepted but not printed.
            // A null node name throws here.
            return string.Format("Node name caption \"{0}\" not found in data source.", nodeName.ToString());
        }
    }
}
