/*
 * Describes an on-vehicle test: its ID, execution type, valid execution statuses, the input,
 * output and async start output records, captions, per-ECU status captions, and the translation
 * and automatic stop flags.
 */
using System;
using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IOnVehicleTestDefinition
    {
        IOnVehicleTestId Id { get; }

        ExecutionType ExecutionType { get; }
        byte[] ValidExecutionStatusList { get; }

        IValueRecord Input { get; }
        /// <summary>
        /// This is the only mutator, so Input changes only through this call.
        /// </summary>
        void SetInputValue(IValueRecord value);
        IValueRecord Output { get; }
        IValueRecord AsyncStartOutput { get; }
        string Caption { get; }
        string Description { get; }
        IReadOnlyDictionary<Byte, string> EcuSpecificExecutionStatusCaption { get;}
        bool AreTextsTranslated { get; }
        bool IsAutomaticStop { get; }
    }
}
