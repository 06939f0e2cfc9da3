/*
 * Enums for parameter requests: context type and scope, which properties to fetch, and access type
 * flags.
 */
using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public enum ParameterContextType
    {
        NotSet, Vehicle, Node
    }

    public enum ParameterContextScope
    {
        /// <summary>
        /// Both is 0, so an unset scope means Both.
        /// </summary>
        Both, Display, Validation
    }

    [Flags]
    public enum ParameterProperty
    {
        TranslatedTexts = 0x0001,
        Definition = 0x0004,
        Binding = 0x0008,
        Value = 0x0010,
        Groups = 0x0020,
        RelatedValues = 0x0040
    }

	[Flags]
	public enum ParameterAccessType
	{
		NoAccess = 0x00,
		AddressParameter = 0x01,
		DIDParameter = 0x02,
	}
}
