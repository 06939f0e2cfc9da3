/*
 * Carries software-download progress at a finer resolution than ProgressChangedEventArgs allows,
 * keeping the raw value alongside the whole-percent figure derived from it.
 */
using System.ComponentModel;

/// <include file="Documentation/ProjectDocumentation.xml" path="ProjectDocumentation/SoftwareDownloadProgressChangedArgs/*" />
namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// Arguments for software download progress
    /// </summary>
    public class SoftwareDownloadProgressChangedArgs : global::System.ComponentModel.ProgressChangedEventArgs
    {
        /// <summary>
        /// Progess item
        /// </summary>
        public ISoftwareDownloadProgress ProgressItem { get; }
        
        /// <summary>
        /// The value passed to the constructor, unchanged, so 10000 corresponds to the base class's
        /// 100 percent.
        /// </summary>
        public int ProgressPartsPerTenThousand { get; private set; }
        
        /// <summary>
        /// Integer division truncates, so progressBasisPoints 4599 gives ProgressPercentage 45, and
        /// the base percent reaches 100 only at 10000.
        /// </summary>
        internal SoftwareDownloadProgressChangedArgs(
            ISoftwareDownloadProgress progressItem, int progressBasisPoints,
            object userState) :
            base(progressBasisPoints / 100, userState)
        {
            ProgressPartsPerTenThousand = progressBasisPoints;
            ProgressItem = progressItem;
        }
    }
}
