namespace Torronix.ApciPlus.Contracts.Data
{
    /// <summary>Marks a parameter of a Tea2Plus node.</summary>
    public interface IDataTea2PlusParameter
    {
    }
}
