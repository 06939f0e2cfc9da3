/*
 * Binds exactly one parameter description (a ParameterStruct, PIDStruct or PPIDStruct) to a
 * MidMswDst1Tuple and a parameter code. Each constructor passes its three arguments to a null
 * check, then sets only its own kind of struct and leaves the other two null. IsBindable and Clone
 * both find out which kind of binding this is by testing which struct is non-null. Clone copies
 * the tuple and the struct, then sends the copy back through the matching constructor.
 */
using System;
using Torronix.ApciPlus.Checking;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2
{
    /// <summary>
    /// This class stores a parameter that is bound to MID/MSW/DST1.
    /// </summary>
    public class ParameterBinding : ICloneable
    {
        /// <summary>
        /// One static log is shared by all instances and passed to every constructor null check.
        /// </summary>
        private static readonly BothLogs log = new BothLogs(new DoubleLog(nameof(ParameterBinding)));

        /// <summary>
        /// Only the ParameterStruct constructor assigns this field, so a non-null value marks a
        /// ParameterStruct binding.
        /// </summary>
        internal ParameterStruct parameterStruct;

        /// <summary>Creates a new instance of ParameterBinding class.</summary>
        public ParameterBinding(ParameterStruct parameterStruct, MidMswDst1Tuple midMswDst1Tuple, string parameterCode)
        {
            Check.NotNull.Require(log, parameterStruct, nameof(parameterStruct));
            Check.NotNull.Require(log, midMswDst1Tuple, nameof(midMswDst1Tuple));
            Check.NotNull.Require(log, parameterCode, nameof(parameterCode));

            this.parameterStruct = parameterStruct;
            MidMswDst1Tuple = midMswDst1Tuple;
            ParameterCode = parameterCode;
        }
        /// <summary>Creates a new instance of ParameterBinding class.</summary>
        public ParameterBinding(PIDStruct pidStruct, MidMswDst1Tuple midMswDst1Tuple, string parameterCode)
        {
            Check.NotNull.Require(log, pidStruct, nameof(pidStruct));
            Check.NotNull.Require(log, midMswDst1Tuple, nameof(midMswDst1Tuple));
            Check.NotNull.Require(log, parameterCode, nameof(parameterCode));

            this.PidStruct = pidStruct;
            this.MidMswDst1Tuple = midMswDst1Tuple;
            ParameterCode = parameterCode;
        }
        /// <summary>Creates a new instance of ParameterBinding class.</summary>
        public ParameterBinding(PPIDStruct ppidStruct, MidMswDst1Tuple midMswDst1Tuple, string parameterCode)
        {
            Check.NotNull.Require(log, ppidStruct, nameof(ppidStruct));
            Check.NotNull.Require(log, midMswDst1Tuple, nameof(midMswDst1Tuple));
            Check.NotNull.Require(log, parameterCode, nameof(parameterCode));

            this.PpidStruct = ppidStruct;
            this.MidMswDst1Tuple = midMswDst1Tuple;
            ParameterCode = parameterCode;
        }

        /// <summary>Gets the parameter struct.</summary>
        public ParameterStruct ParameterStruct => parameterStruct;

        public PIDStruct PidStruct { get; }

        public PPIDStruct PpidStruct { get; }

        public MidMswDst1Tuple MidMswDst1Tuple { get; }

        public string ParameterCode { get; }

        /// <summary>
        /// Gets whether all supplied parameters required for binding are valid
        /// </summary>
        public bool IsBindable()
        {
            // A ParameterStruct binding needs a tuple that has both an Msw and a Dst1, for example
            // (5, "AB", "X1"). A PID or PPID binding needs only the tuple, so (5) alone is enough.
            if (parameterStruct != null)
            {
                return MidMswDst1Tuple != null && MidMswDst1Tuple.Msw != null && MidMswDst1Tuple.Dst1 != null;
            }
            else
            {
                return MidMswDst1Tuple != null;
            }

        }

        /// <summary>Creates a new instance containing the same value as this one.</summary>
        /// <returns>An <see cref="ParameterBinding"/>.</returns>
        public object Clone()
        {
            // A new tuple is built from the same Mid, Msw and Dst1 values, so the clone and the
            // original never share one tuple instance.
            MidMswDst1Tuple clonedMidMswDst1Tuple = new MidMswDst1Tuple(this.MidMswDst1Tuple.Mid, this.MidMswDst1Tuple.Msw, this.MidMswDst1Tuple.Dst1);

            // The checks run in the same order each time, ParameterStruct first. Because every
            // constructor sets just one struct, at most one branch can match.
            if (parameterStruct != null)
            {
                // The struct's Clone result is cast with as. If it returned any other type, the
                // constructor's null check would receive null.
                return new ParameterBinding(this.parameterStruct.Clone() as ParameterStruct, clonedMidMswDst1Tuple, ParameterCode);
            }
            else if (this.PidStruct != null)
            {
                return new ParameterBinding(this.PidStruct.Clone() as PIDStruct, clonedMidMswDst1Tuple, ParameterCode);
            }
            else if (this.PpidStruct != null)
            {
                return new ParameterBinding(this.PpidStruct.Clone() as PPIDStruct, clonedMidMswDst1Tuple, ParameterCode);
            }

            // This line is reached only when none of the three structs is set, and then the caller
            // gets null instead of a ParameterBinding.
            return null;
        }
    }
}
