/*
 * Empty class implementing the node request properties interface, which declares no members.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class NodeRequestProperties : INodeRequestProperties
{
}
