/*
 * A parameter with its ID, value record and primitive value, access mode, definition and change
 * flags, texts, display settings and source nodes.
 */
using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IParameter
    {
        IParameterId Id { get; }

        IValueRecord Value { get; }
        AccessModeType AccessMode { get; }

        IPrimitiveValue PrimitiveValue { get; }
        bool HasDefinition { get; }
        bool Changed { get; }
        string Caption { get; }
        string Description { get; }
        bool AreTextsTranslated { get; }
        bool GuiVisible { get; }
        string DisplayCondition { get; }
        IReadOnlyList<INodeId> SourceNodes { get; }
        /// <summary>
        /// The only member that takes input, so any write to the value goes through it.
        /// </summary>
        void SetValue(IValueRecord valueRecord);
    }
}
