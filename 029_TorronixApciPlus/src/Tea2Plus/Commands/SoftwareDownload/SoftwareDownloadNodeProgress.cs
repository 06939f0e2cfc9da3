using System;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Statistics;
using Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;
using Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Securities;
using static Torronix.ApciPlus.Utilities.RSASecurity;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Schemas;

namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload
{
    /// <summary>
    /// Represents a node progress in software download.
    /// </summary>
    public class SoftwareDownloadNodeProgress : SoftwareDownloadNodeEntry, ISoftwareDownloadNodeProgress, INodable
    {
        /// <summary>
        /// Creates a SoftwareDownloadNodeProgress.
        /// </summary>
        /// <param name="nodeId">The node id to the node that the result refers to.</param>
        /// <param name="basisPoints">Progress value in parts per 10 000.</param>
        /// <param name="details">Contains additional details of progress.</param>
        internal SoftwareDownloadNodeProgress(Tea2PlusNodeId nodeId, int basisPoints, SoftwareDownloadDetails details)
            : base(nodeId, null)
        {
            // Stored unclamped; 7550 reads as 75 percent through ProgressPercentage, because the
            // integer division truncates.
            ProgressPartsPerTenThousand = basisPoints;
            Details = details;
        }

        /// <summary>
        /// Progress value in percent.
        /// </summary>
        public int ProgressPercentage { get { return ProgressPartsPerTenThousand / 100; } }

        /// <summary>
        /// Progress value in parts per 10 000.
        /// </summary>
        public int ProgressPartsPerTenThousand { get; }

        /// <summary>
        /// Contains additional details of data transfer.
        /// </summary>
        public SoftwareDownloadDetails Details { get; }

        /// <summary>
        /// Determines whether the specified <see cref="SoftwareDownloadNodeProgress"/> is equal to the current <see cref="SoftwareDownloadNodeProgress"/>.
        /// </summary>
        /// <param name="other">The <see cref="SoftwareDownloadNodeProgress"/> to compare with the current <see cref="SoftwareDownloadNodeProgress"/>.</param>
        /// <returns><c>true</c> if the specified <see cref="SoftwareDownloadNodeProgress"/> is equal to the current
        /// <see cref="SoftwareDownloadNodeProgress"/>, otherwise <c>false</c></returns>
        public bool Equals(SoftwareDownloadNodeProgress other)
        {
            // Null goes to false here, so the object overload can pass the result of an 'as' cast
            // straight in.
            if(other == null)
            {
                return false;
            }
            // Error is compared by reference, so two entries holding distinct but equal exceptions
            // are not equal.
            return ProgressPartsPerTenThousand.Equals(other.ProgressPartsPerTenThousand) &&
                   NodeId.Equals(other.NodeId) &&
                   Details.Equals(other.Details) &&
                   Error == other.Error;
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to the current <see cref="SoftwareDownloadNodeProgress"/>.
        /// </summary>
        /// <param name="obj">The <see cref="object"/> to compare with the current <see cref="SoftwareDownloadNodeProgress"/>.</param>
        /// <returns><c>true</c> if the specified <see cref="object"/> is equal to the current
        /// <see cref="SoftwareDownloadNodeProgress"/>, otherwise <c>false</c></returns>
        public override bool Equals(object obj)
        {
            // A non-matching type turns into null through 'as' and therefore compares unequal.
            return Equals(obj as SoftwareDownloadNodeProgress);
        }

        /// <summary>
        /// Serves as a hash function for a <see cref="SoftwareDownloadNodeProgress"/> object.
        /// </summary>
        /// <returns>A hash code for this instance that is suitable for use in hashing algorithms and data structures
        /// such as a hash table.</returns>
        public override int GetHashCode()
        {
            // The sum of the parts stays consistent with Equals, since the same fields take part
            // and a null Error adds zero.
            return ProgressPartsPerTenThousand.GetHashCode() +
                   NodeId.GetHashCode() +
                   Details.GetHashCode() +
                   (Error != null ? Error.GetHashCode() : 0);
        }

        #region INodable
        /// <summary>
        /// Explicit implementation that hands the typed node id out through the INodable interface.
        /// </summary>
        INodeId INodable.NodeId { get { return NodeId; } }
#endregion
    }
}
