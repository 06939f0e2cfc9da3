namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Identifies a node (control unit); each architecture's node id extends it.
    /// </summary>
    public interface INodeId
    {
    }
}
