/*
 * Filters are applied through an applicator that has one ApplyFilter overload per filter type: CAN
 * identifier, ISO 15765 address, and J1587 MID.
 */
namespace Torronix.ApciPlus.Communication
{
    public interface IMessageFilter
    {
        void Apply(IMessageFilterApplicator applicator);
    }

    public interface IMessageFilterApplicator
    {
        void ApplyFilter(Iso11898CanIdentifierFilter filter);
        void ApplyFilter(Iso15765AddressFilter filter);
        void ApplyFilter(SaeJ1587MidFilter filter);
    }
}
