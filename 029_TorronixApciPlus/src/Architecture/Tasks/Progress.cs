using System;

namespace Torronix.ApciPlus.Architecture.Tasks
{
    /// <summary>
    /// Used to calculate the progress of a task.
    /// </summary>
    class Progress : IEquatable<Progress>
    {
        /// <summary>
        /// Usually a progress-percentage based on estimates.
        /// If <see cref="Percentage"/> is 100 (and the Task state is <see cref="TaskState.Busy"/>) that indicates
        /// that the remaining part of the Task has no more estimate of progress.
        /// </summary>
        /// <param name="percentage"></param>
        internal Progress(int percentage) : this(percentage, false, null) { }

        /// <summary>
        /// A progress-percentage plus a progress detail object.
        /// </summary>
        /// <param name="percentage"></param>
        /// <param name="details"></param>
        internal Progress(int percentage, object details) : this(percentage, false, details) { }

        /// <summary>
        /// Usually some progress indicator that does not mean percentage but something that increments when progress is made.
        /// Useful if number of statements in a chain is a bad basis for progress, but a platform provides more fine-grained
        /// progress info - then it seems more intuitive to provide that progress to progress-percentage than something that
        /// jumps by 1-percentage steps behind the scenes.
        /// </summary>
        /// <param name="progress"></param>
        /// <param name="isHighResolution"></param>
        internal Progress(int progress, bool isHighResolution) : this(progress, isHighResolution, null) { }

        internal Progress(int progress, bool isHighResolution, object details)
        {
            // Normal progress is in percent and is scaled to basis points; high-resolution
            // progress is already in basis points. So 37 becomes 3700.
            BasisPoints = progress * (isHighResolution ? 1 : 100);
            Details = details;
        }

        internal Progress(Progress other, int basisPoints)
        {
            BasisPoints = basisPoints;
            Details = other.Details;
        }

        public int BasisPoints { get; }

        public int Percentage { get => BasisPoints / 100; }

        public object Details { get; }

        public bool Equals(Progress other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return BasisPoints == other.BasisPoints && Equals(Details, other.Details);
        }
        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type match is required, so a derived type never equals a base Progress.
            if (obj.GetType() != GetType()) return false;
            return Equals((Progress)obj);
        }

        public override int GetHashCode() { return HashCode.Combine(GetType(), BasisPoints, Details); }
    }
}
