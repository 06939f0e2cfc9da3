using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.ValueObjects.NodeAggregate
{
    public interface IProgrammingResult
    {
        /// <summary>
        /// Single main error. Pre- and post-programming problems are kept in their own lists.
        /// </summary>
        public ExceptionBase Error { get; }
        /// <summary>
        /// Contains all warnings and errors that occurs before programming
        /// </summary>
        public IReadOnlyList<ExceptionBase> PreProgrammingResult { get; }
        /// <summary>
        /// Contains all warnings and errors that occurs after programming
        /// </summary>
        public IReadOnlyList<ExceptionBase> PostProgrammingResult { get; }
    }
}
