/*
 * Carries how a parameter should be shown: caption and description texts, a parameter code and
 * presentation flags. Only Flags can be changed after construction. Clone builds a new instance
 * from the same four values.
 */
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    /// <summary>
    /// Represents the user's preferred presentation of a TEA 2 Plus parameter.
    /// </summary>
    public class ParameterPresentation 
        : IParameterPresentation, System.ICloneable
    {
        public ParameterPresentation(TextPropertyValue caption, TextPropertyValue description, string parameterCode) 
            : this(caption, description, parameterCode, PresentationFlags.NoFlags)
        {
        }

        /// <summary>
        /// Caption and description are null and the parameter code is empty.
        /// </summary>
        public ParameterPresentation(PresentationFlags presentationFlags) 
            : this(null, null, "", presentationFlags)
        {
        }

        public ParameterPresentation(TextPropertyValue caption, TextPropertyValue description, string parameterCode, 
            PresentationFlags presentationFlags)
        {
            Caption = caption;
            Description = description;
            ParameterCode = parameterCode;
            Flags = presentationFlags;
        }

        public PresentationFlags Flags { get; set; }
        public TextPropertyValue Caption { get; private set; }
        public TextPropertyValue Description { get; private set; }
        public string ParameterCode { get; private set; }

        /// <summary>
        /// True when any bit of the mask is set in Flags, not only when all of them are.
        /// </summary>
        public bool HasFlag(PresentationFlags parameterPresentationMask)
        {
            return ((Flags & parameterPresentationMask) > 0);
        }

        object System.ICloneable.Clone()
        {
            return Clone();
        }

        public ParameterPresentation Clone()
        {
            return new ParameterPresentation(Caption, Description, ParameterCode, Flags);
        }

        public override string ToString()
        {
            // The enum's name text with every space removed.
            return Flags.ToString().Replace(" ", "");
        }
    }
}
