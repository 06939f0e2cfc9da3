// Part of the Vocom2Adapter stand-in (see Program.cs): the simulated UDS unit's parameter, routine and security
// services (ISO 14229 WriteDataByIdentifier, InputOutputControlByIdentifier, RoutineControl, SecurityAccess), read
// from its section of the vehicle file:
//   "securedDids": { "4110": "15" }   a DID that is written only after SecurityAccess at that (request seed) level
//   "ioControlDids": [ "4120" ]        DIDs under InputOutputControlByIdentifier
//   "routines": { "0301": "<value>" }  a routine's status record, as the DIDs' values are written
// What is written or controlled stays in the unit's DIDs. A key is checked with the backend stand-in's SeedKey rule.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using BackendApi;

namespace Vocom2Adapter;

public sealed partial class UdsUnit
{
    private const byte RequestSequenceError = 0x24, SecurityAccessDenied = 0x33,
        InvalidKey = 0x35, SeedLength = 116;

    private readonly JsonObject section;
    private readonly Dictionary<ushort, byte[]> controlledDids = new();
    private (byte Level, byte[] Seed)? pendingSeed;

    /// <summary>The request seed level that is unlocked, 0 while the unit is locked.</summary>
    public byte SecurityLevel { get; private set; }

    private static ushort Did(byte[] request) => (ushort)(request[1] << 8 | request[2]);

    private byte? SecuredLevel(ushort did) =>
        section["securedDids"]?[did.ToString("X4")] is { } level ? (byte)Hex((string)level!) : null;

    private byte[] WriteDataByIdentifier(byte[] request)
    {
        if (request.Length < 4) return Negative(request[0], IncorrectLength);
        var did = Did(request);
        if (!Dids.TryGetValue(did, out var value) || controlledDids.ContainsKey(did)) return Negative(request[0], RequestOutOfRange);
        if (request.Length - 3 != value.Length) return Negative(request[0], IncorrectLength);
        if (SecuredLevel(did) is { } level && SecurityLevel != level) return Negative(request[0], SecurityAccessDenied);
        Dids[did] = request[3..];
        Console.WriteLine($"UDS {Address:X2}: WriteDataByIdentifier {did:X4} = {Convert.ToHexString(request[3..])}");
        return [0x6E, request[1], request[2]];
    }

    /// <summary>Return control (0), reset to default (1), freeze (2) or short-term adjustment (3) of a DID's value.</summary>
    private byte[] InputOutputControlByIdentifier(byte[] request)
    {
        if (request.Length < 4) return Negative(request[0], IncorrectLength);
        var did = Did(request);
        var controllable = section["ioControlDids"]?.AsArray().Any(d => Hex((string)d!) == did) == true;
        if (!controllable || !Dids.TryGetValue(did, out var value)) return Negative(request[0], RequestOutOfRange);
        if (SecuredLevel(did) is { } level && SecurityLevel != level) return Negative(request[0], SecurityAccessDenied);
        var original = controlledDids.GetValueOrDefault(did, value);
        switch (request[3])
        {
            case 0 or 1 when request.Length == 4:
                controlledDids.Remove(did);
                Dids[did] = original;
                break;
            case 2 when request.Length == 4:
                controlledDids[did] = original;
                break;
            case 3 when request.Length == 4 + value.Length:
                controlledDids[did] = original;
                Dids[did] = request[4..];
                break;
            case > 3:
                return Negative(request[0], RequestOutOfRange);
            default:
                return Negative(request[0], IncorrectLength);
        }
        Console.WriteLine($"UDS {Address:X2}: InputOutputControlByIdentifier {did:X4} {request[3]:X2} = {Convert.ToHexString(Dids[did])}");
        return [0x6F, request[1], request[2], request[3], .. Dids[did]];
    }

    /// <summary>Start (1), stop (2) or request the results (3) of a routine; each answers its status record.</summary>
    private byte[] RoutineControl(byte[] request)
    {
        if (request.Length < 4) return Negative(request[0], IncorrectLength);
        if (request[1] is < 1 or > 3) return Negative(request[0], SubFunctionNotSupported);
        var rid = (ushort)(request[2] << 8 | request[3]);
        if (section["routines"]?[rid.ToString("X4")] is not { } status) return Negative(request[0], RequestOutOfRange);
        Console.WriteLine($"UDS {Address:X2}: RoutineControl {request[1]:X2} {rid:X4} {Convert.ToHexString(request[4..])}");
        return [0x71, request[1], request[2], request[3], .. Encoding.Latin1.GetBytes((string)status!)];
    }

    /// <summary>
    /// Request seed (odd level, a random 116-byte seed, all zeros when that level is unlocked already) and send key
    /// (the next even one): the key must be the SeedKey of the last seed, else it is refused and the unit stays locked.
    /// </summary>
    private byte[] SecurityAccess(byte[] request)
    {
        if (request.Length < 2) return Negative(request[0], IncorrectLength);
        var level = request[1];
        if (level % 2 == 1)
        {
            var known = section["securedDids"]?.AsObject().Any(d => Hex((string)d.Value!) == level) == true;
            if (!known) return Negative(request[0], SubFunctionNotSupported);
            var seed = SecurityLevel == level ? new byte[SeedLength] : RandomNumberGenerator.GetBytes(SeedLength);
            pendingSeed = SecurityLevel == level ? null : (level, seed);
            return [0x67, level, .. seed];
        }
        if (pendingSeed is not { } pending || pending.Level != level - 1) return Negative(request[0], RequestSequenceError);
        pendingSeed = null;
        if (!request[2..].SequenceEqual(SeedKey.Key(pending.Seed, pending.Level)))
        {
            Console.WriteLine($"UDS {Address:X2}: SecurityAccess {pending.Level:X2} refused, wrong key");
            return Negative(request[0], InvalidKey);
        }
        SecurityLevel = pending.Level;
        Console.WriteLine($"UDS {Address:X2}: SecurityAccess {pending.Level:X2} unlocked");
        return [0x67, level];
    }
}
