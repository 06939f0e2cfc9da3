/*
 * Records programmed nodes in insertion order. AddProgrammedNode skips a node that Contains
 * already finds, so each node appears once, and GetProgrammedNodes returns the live list.
 */
namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    using System.Collections.Generic;
    using Torronix.ApciPlus.Tea2Plus.Entities;

    internal class ProgrammingManager
    {
        private List<Tea2PlusNode> nodes = new List<Tea2PlusNode>();

        public IEnumerable<Tea2PlusNode> GetProgrammedNodes() => this.nodes;

        public void AddProgrammedNode(Tea2PlusNode node)
        {
            if (!this.nodes.Contains(node))
            {
                this.nodes.Add(node);
            }
        }
    }
}
