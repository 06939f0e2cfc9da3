/*
 * A parameter definition: policy and presentation flags, controllability, access mode, value
 * record, parameter code, texts and the language of those texts.
 */
using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IParameterDefinition
    {
        PolicyFlags ParameterPolicyFlags { get; }

        PresentationFlags ParameterPresentationFlags { get; }

        bool IsControllable { get; }

        AccessModeType AccessMode { get; }

        IValueRecord ValueRecord { get; }

        string ParameterCode { get; }

        IReadOnlyList<ITextPropertyValue> Texts { get; }

        string Language { get; }
    }
}
