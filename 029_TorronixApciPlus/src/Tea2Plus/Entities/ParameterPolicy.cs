using System;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    /// <summary>
    /// Represents the user polices for accessing a TEA 2 Plus parameter.
    /// </summary>
    public class ParameterPolicy : ICloneable
    {
        public ParameterPolicy(PolicyFlags flags)
        {
            Flags = flags;
        }
        
        public PolicyFlags Flags { get; set; }

        /// <summary>
        /// Determines whether a specific PolicyFlag is included in the Flags property.
        /// </summary>
        /// <param name="parameterPropertyMask">Policy flag to verify.</param>
        /// <returns>True if the policy flag is set, otherwise false.</returns>
        public bool HasFlag(PolicyFlags parameterPropertyMask)
        {
            // True if any bit of the mask is set, not all of them. An empty mask always gives
            // false.
            return ((Flags & parameterPropertyMask) > 0);
        }

        /// <summary>
        /// Determines whether all the specified PolicyFlags are included in the Flags property.
        /// </summary>
        /// <param name="parameterPropertyMask">Policy flags to verify.</param>
        /// <returns>True if the policy flags collection is exactly identical to flags property, otherwise false.</returns>
        public bool HasAllFlags(PolicyFlags parameterPropertyMask)
        {
            // Without this branch, an empty mask would match every Flags value, since x & 0 == 0.
            if (parameterPropertyMask == PolicyFlags.NoFlags)
                return Flags == PolicyFlags.NoFlags;

            return ((Flags & parameterPropertyMask) == parameterPropertyMask);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public ParameterPolicy Clone()
        {
            return new ParameterPolicy(Flags);
        }

        public override string ToString()
        {
            // Removes the spaces from the comma-separated enum text, for example "A, B" becomes
            // "A,B".
            return Flags.ToString().Replace(" ", "");
        }
    }
}
