/*
 * A bit-field member that adds nothing to the base fields.
 */
namespace Torronix.ApciPlus.Tea2.DataSource
{
    public class BitFieldScalarMember : BitFieldMember
    {}
}
