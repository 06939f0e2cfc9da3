namespace Torronix.ApciPlus.Architecture.Entities
{
    /// <summary>
    /// Identifies a parameter
    /// </summary>
    public interface IParameterId
    {
        /// <summary>
        /// Gets the unique code of the parameter
        /// </summary>
        string Code { get; }
    }
}
