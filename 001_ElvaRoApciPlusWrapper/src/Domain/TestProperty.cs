using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// With combinations for optimized retreival.
    /// </summary>
    [Flags]
    public enum TestProperty
    {
        /// <summary>
        /// Value 2 is not used, so All is 1 | 4 | 8 = 13.
        /// </summary>
        TranslatedTexts = 1,

        Definition = 4, // bound test

        Binding = 8,

        All = (TranslatedTexts | Definition | Binding),
    }
}
