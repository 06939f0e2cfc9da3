/*
 * Create infers the Pair type arguments from the two values passed.
 */
namespace Torronix.ApciPlus.Utilities;

internal class Pairs
{
    public static Pair<FIRST, SECOND> Create<FIRST, SECOND>(FIRST f, SECOND s)
    {
        return new Pair<FIRST, SECOND>(f, s);
    }
}
