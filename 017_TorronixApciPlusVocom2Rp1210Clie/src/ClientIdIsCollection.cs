/*
 * Allocates client ids from 0 to max - 1 under a lock, always handing out the lowest free id and
 * taking ids back on release.
 */
using System;
using System.Threading;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Vocom2Rp1210Client;

internal class ClientIdIsCollection
{
    private int _max;
    private bool[] clientIds;
    private int count;
    private readonly Lock syncObject = new();

    public ClientIdIsCollection(int max)
    {
        _max = max;
        clientIds = new bool[_max];
    }

    /// <summary>
    /// Returns ERR_CLIENT_AREA_FULL once count reaches max. Example: with max 4 and ids 0, 1 and 2
    /// taken, freeing 1 makes the next call return 1.
    /// </summary>
    public int GetNextClientId()
    {
        using var lck = syncObject.EnterScope();
        if (count < _max)
        {
            count++;
            for (var i = 0; i < _max; i++)
            {
                if (!clientIds[i])
                {
                    clientIds[i] = true;
                    return i;
                }
            }
        }

        return (int)ErrorCodes.ERR_CLIENT_AREA_FULL;
    }

    /// <summary>
    /// Throws for an id outside the range, and returns false for an id not currently allocated,
    /// leaving count unchanged.
    /// </summary>
    public bool FreeClientId(int id)
    {
        using var lck = syncObject.EnterScope();
        if ((id < 0) || (id >= _max))
        {
            throw new ArgumentException("ClientId not valid", nameof(id));
        }

        if (clientIds[id])
        {
            count--;
            clientIds[id] = false;
            return true;
        }

        return false;
    }
}
