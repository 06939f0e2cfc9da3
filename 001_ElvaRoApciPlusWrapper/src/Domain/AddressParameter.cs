/*
 * Holds one address parameter as a plain mutable record whose public setters are all filled from
 * outside. It serves as both IAddressParameter and ITea2Parameter. SetValue replaces Value and
 * leaves Changed and PrimitiveValue unchanged.
 */
using System.Collections.Generic;
using ElvaRo.ApciPlusWrapper.Domain.ValueRecord;
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class AddressParameter : IAddressParameter, ITea2Parameter
    {
        public int Level { get; set;  }
        public IParameterBinding ParameterBinding { get; set; }
        public IParameterId Id { get;set; }
        public IValueRecord Value { get; set; }
        public AccessModeType AccessMode { get; set; }
        /// <summary>
        /// Keeps the library's own address parameter; the explicit ITea2Parameter.Wrapped below
        /// returns this same object as its base Tea2Parameter type.
        /// </summary>
        public Torronix.ApciPlus.Tea2.AddressParameter Wrapped { get; set; }
        public IPrimitiveValue PrimitiveValue { get; set; }
        public bool HasDefinition { get; set; }
        public bool Changed { get; set; }
        public string Caption { get; set; }
        public string Description { get; set; }
        public bool AreTextsTranslated { get; set;  }
        public bool GuiVisible { get; set; }
        public string DisplayCondition { get; set; }
        public IReadOnlyList<INodeId> SourceNodes { get; set; }

        public void SetValue(IValueRecord valueRecord)
        {
            Value = valueRecord;
        }

        Torronix.ApciPlus.Tea2.Tea2Parameter ITea2Parameter.Wrapped => Wrapped;
    }
}
