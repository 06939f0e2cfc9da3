namespace Torronix.ApciPlus.Architecture.Commands.Fault
{
    using System.Collections.ObjectModel;
    using Torronix.ApciPlus.Architecture.Entities;

    /// <summary>
    /// A dictionary of faults
    /// </summary>
    public class FaultDictionary : KeyedCollection<IFaultId, IFault>
    {
        /// <summary>
        /// Constructs a new FaultDictionary which is initially empty.
        /// </summary>
        public FaultDictionary()
        { }

        /// <summary>
        /// Constructs a new dictionary as a copy of another.
        /// </summary>
        /// <param name="other">Collection to copy from</param>
        public FaultDictionary(FaultDictionary other)
        {
            // Duplicate fault ids in the source make Add throw, as keys must be unique.
            foreach (var fault in other)
            {
                this.Add(fault);
            }
        }

        /// <summary>
        /// When implemented in a derived class, extracts the key from the specified element.
        /// </summary>
        /// <returns>The key for the specified element.</returns>
        /// <param name="fault">The element from which to extract the key.</param>
        protected override IFaultId GetKeyForItem(IFault fault)
        {
            // Faults are keyed by their Id; the key is captured when the fault is added.
            return fault.Id;
        }
    }
}
