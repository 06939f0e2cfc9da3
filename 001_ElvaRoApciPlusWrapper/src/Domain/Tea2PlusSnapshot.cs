using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represent the snapshot of a fault , it contains the identifier and value of parameters at the time of the fault.
    /// </summary>
    public class Tea2PlusSnapshot : ITea2PlusSnapshot
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Tea2PlusSnapshot" /> class.
        /// </summary>
        /// <param name="snapshots">The snapshots.</param>
        /// <param name="errors">The error messages.</param>
        public Tea2PlusSnapshot(List<ITea2PlusSnapshotData> snapshots, IReadOnlyList<System.Exception> errors)
        {
            // The list is stored by reference, so later changes to it show through Snapshots; null
            // is accepted for either argument.
            Snapshots = snapshots;
            Errors = errors;
        }

        /// <inheritdoc />
        public IReadOnlyList<ITea2PlusSnapshotData> Snapshots { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<System.Exception> Errors { get; set; }
    }
}
