/*
 * A parameter error carrying the two MixedPair values named Tea2 and Tea2Plus and the kind of
 * merge failure. It passes no inner error, so the message is just "Error for parameter <id>."
 */
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Error
{
    public class MergeException : ParameterException
    {
        internal MergeException(MixedPair tea2, MixedPair tea2Plus, IParameterId parameterId, MergeExceptionType mergeExceptionType)
            : base(parameterId, null)
        {
            Tea2 = tea2;
            Tea2Plus = tea2Plus;
            MergeExceptionType = mergeExceptionType;
        }

        public MergeExceptionType MergeExceptionType { get; }

        public MixedPair Tea2Plus { get; }

        public MixedPair Tea2 { get; }
    }
}
