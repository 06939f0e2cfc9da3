/*
 * Holds the settings for a generic RP1210A adapter. Each constructor passes its bus speed, buffer
 * sizes and filter and echo flags unchanged to Rp1210AdapterSettingsBase. So the class adds only a
 * fixed display name and a Clone that produces this type.
 */
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.GenericRp1210
{
    public class GenericRP1210AAdapterSettings : Rp1210AdapterSettingsBase
    {
        public GenericRP1210AAdapterSettings(uint busSpeed)
            : base(busSpeed) { }

        public GenericRP1210AAdapterSettings(uint busSpeed, int txBufSize, int rxBufSize)
            : base(busSpeed, txBufSize, rxBufSize) { }

        public GenericRP1210AAdapterSettings(uint busSpeed, bool setAllFiltersToPass)
            : base(busSpeed, setAllFiltersToPass) { }

        public GenericRP1210AAdapterSettings(uint busSpeed, bool setAllFiltersToPass, bool inclusiveFiltering, bool echoOn)
            : base(busSpeed, setAllFiltersToPass, inclusiveFiltering, echoOn) { }

        public GenericRP1210AAdapterSettings(uint busSpeed, bool setAllFiltersToPass, bool inclusiveFiltering, bool echoOn, int txBufSize, int rxBufSize)
            : base(busSpeed, setAllFiltersToPass, inclusiveFiltering, echoOn, txBufSize, rxBufSize) { }


        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="other"></param>
        public GenericRP1210AAdapterSettings(Rp1210AdapterSettingsBase other)
            : base(other)
        { }

        /// <summary>
        /// Clone goes through the copy constructor, which accepts any Rp1210AdapterSettingsBase, so
        /// the copy keeps the base values and is typed as this class.
        /// </summary>
        public override IAdapterSettings Clone()
        {
            return new GenericRP1210AAdapterSettings(this);
        }

        public override string Name
        {
            get { return "Generic RP1210A Adapter settings"; }
        }
    }
}
