namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Identifies a fault; each architecture's fault id extends it.
    /// </summary>
    public interface IFaultId
    {
    }
}
