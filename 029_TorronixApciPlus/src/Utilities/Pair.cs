/*
 * Value pair whose equality compares both fields with object.Equals, so null matches null;
 * ToString joins the two with a comma.
 */
namespace Torronix.ApciPlus.Utilities;

public struct Pair<F, S>
{
    public F first;
    public S second;

    public Pair(F first, S second)
    {
        this.first = first;
        this.second = second;
    }

    public override bool Equals(object obj)
    {
        if (obj is not Pair<F, S>)
        {
            return false;
        }

        var p = (Pair<F, S>) obj;

        return object.Equals(first, p.first) && object.Equals(second, p.second);
    }

    public override int GetHashCode()
    {
        // XOR gives (a, b) and (b, a) the same hash, and a pair of equal values hashes to zero.
        return (first?.GetHashCode() ?? 0) ^ (second?.GetHashCode() ?? 0);
    }

    public override string ToString()
    {
        return first + "," + second;
    }
}
