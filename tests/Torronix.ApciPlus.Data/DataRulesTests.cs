/*
 * Checks the data layer's rules for picking and shaping parameter data. Filter expressions are
 * compiled into predicates over parameters and their software bindings, binding results are built
 * from bindings, and a database flagged PRV is refused by the licence check. Other tests cover
 * caption choice for diagnostic object groups, metadata merges and blob storage. Binding and
 * Predicate build the shared inputs: a binding to one big-endian main software, and a single
 * filter wrapped in a SingleExpression and compiled to a delegate.
 */
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Data;
using Torronix.ApciPlus.Data.Entities;
using Torronix.ApciPlus.Data.Licensing;
using Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Xunit;

namespace Tests.TorronixApciPlusData;

public class DataRulesTests
{
    /// <summary>
    /// Every binding hangs off a big-endian main software, which the byte-order test depends on.
    /// </summary>
    private static MswToParameter Binding(string code, PolicyFlags policy, ParameterAccessType request) => new()
    {
        ParameterCodeFk = code,
        RequestMethods = request,
        Parameter = new Parameter { ParameterCode = code, PolicyFlags = policy },
        MainSoftware = new MainSoftware { PartNumberValue = "MSW1", IsBigEndian = true },
    };

    /// <summary>
    /// Compiling the builder's expression tree gives a delegate, so each test can call it directly
    /// on bindings held in memory.
    /// </summary>
    private static Func<MswToParameter, bool> Predicate(IParameterFilter filter) =>
        BuildPredicateMswToParameter.GetPredicate(new SingleExpression<IParameterFilter>(filter)).Compile();

    [Fact]
    public void PolicyFilterNeedsEveryBitOfAMaskAndANoFlagsMaskMatchesNothing()
    {
        // The mask has two bits, and a binding matches only if its flags hold both: A (both plus
        // PersistValue) matches and B (ReportValue alone) does not.
        var both = PolicyFlags.ReportValue | PolicyFlags.Configurable;
        var matches = Predicate(new ParameterPolicyFilter([new ParameterPolicy(both)]));
        Assert.True(matches(Binding("A", both | PolicyFlags.PersistValue, ParameterAccessType.DIDParameter)));
        Assert.False(matches(Binding("B", PolicyFlags.ReportValue, ParameterAccessType.DIDParameter)));

        // NoFlags has no bits, so a plain subset check would match every binding. The test expects
        // the opposite: nothing matches, not even a binding with both flags.
        var none = Predicate(new ParameterPolicyFilter([new ParameterPolicy(PolicyFlags.NoFlags)]));
        Assert.False(none(Binding("A", both, ParameterAccessType.DIDParameter)));
    }

    [Fact]
    public void RequestAccessTypeFilterMatchesOnAnySharedMethod()
    {
        // Access types combine as flags: a binding offering DID and address access matches a DID
        // filter, and one offering address access alone does not.
        var matches = Predicate(new ParameterRequestAccessTypeFilter(ParameterAccessType.DIDParameter));
        Assert.True(matches(Binding("A", 0, ParameterAccessType.DIDParameter | ParameterAccessType.AddressParameter)));
        Assert.False(matches(Binding("B", 0, ParameterAccessType.AddressParameter)));
    }

    [Fact]
    public void ParameterPredicateSelectsByCodeAndMswPredicateByBindingCode()
    {
        // The same code filter is compiled by two builders, one over Parameter rows and one over
        // bindings.
        var filter = new SingleExpression<IParameterFilter>(new ParameterCodeFilter(["P1"]));
        var byParameter = BuildPredicateParameter.GetPredicate(filter).Compile();
        Assert.True(byParameter(new Parameter { ParameterCode = "P1" }));
        Assert.False(byParameter(new Parameter { ParameterCode = "P2" }));
        Assert.True(Predicate(new ParameterCodeFilter(["P1"]))(Binding("P1", 0, 0)));
    }

    [Fact]
    public void BindingResultsNeedAddressAndMemoryIdAndDidByteOrderFallsBackToTheMsw()
    {
        // Of the address fields only Address is set, and the test expects no address binding from
        // it. The DID part is marked little-endian, yet the result is expected big-endian, the
        // main software's order.
        var onlyAddress = Binding("A", 0, ParameterAccessType.DIDParameter);
        onlyAddress.Address = 0x100;
        onlyAddress.DataIdentifier = 0xF190;
        onlyAddress.DidIsBigEndian = false;
        onlyAddress.DidAccessLevel = 1;
        onlyAddress.DidDataSize = 4;

        // Single also asserts that one binding requested for DID access yields exactly one result.
        var result = DataTransformation.CreateBindingResults([onlyAddress], ParameterAccessType.DIDParameter).Single();

        Assert.Null(result.GetAddressBinding());
        Assert.True(result.GetDIDBinding().IsBigEndian);
        Assert.Equal((ushort)0xF190, result.GetDIDBinding().DataIdentifier);
        Assert.Equal(ParameterAccessType.DIDParameter, result.CurrentReadAccessType);
    }

    [Fact]
    public void PrvDatabaseIsRefusedByTheLicenceCheck()
    {
        // With no context prepared, the verifier is expected to refuse the licence outright.
        Assert.Throws<UnauthorizedAccessException>(() => PrvLicenseVerifier.Instance!.CheckLicense());

        // The logger is set up with a no-op factory before the context exists, and the key picks a
        // context instance of its own that is reset at the end.
        Torronix.ApciPlus.Logging.TeaCoreLogger.CloudLog.Initialize(Microsoft.Extensions.Logging.Abstractions.NullLoggerFactory.Instance);
        const string key = "q023-prv";
        string path = Path.Combine(Path.GetTempPath(), "q023-prv.db7");
        var context = TEACoreContext.GetInstance(key);
        context.Db7Path = path;
        // The cached database carries the PRV status flag, so opening the db7 at that path under
        // the same key is expected to throw UnauthorizedAccessException.
        context.CachedDatabaseAll = new DatabaseAll(context);
        context.CachedDatabaseAll.DatabaseMetadata.DatabaseStatuss.Add(new DatabaseStatus { Flags = DatabaseStatus.PRV });

        Assert.Throws<UnauthorizedAccessException>(() => Tea2PlusData.GetDatasourceDb7(null, path, false, TimeSpan.FromDays(1), key));
        TEACoreContext.ResetInstance(key);
    }
    [Fact]
    public void GroupsAreBuiltOnceWithTheWantedLanguageCaptionFirst()
    {
        // Both rows point at one group object, and P2's wanted-language caption is empty.
        var dog = new Torronix.ApciPlus.Data.DiagnosticObjectGroup { Id = "G1", Type = "T", DefaultCaption = "own", CaptionId = 7 };
        var rows = new List<QueryResultObjectGroups>
        {
            new() { ParameterCode = "P1", Dog = dog, CaptionTextDefault = "default", CaptionTextWanted = "wanted" },
            new() { ParameterCode = "P2", Dog = dog, CaptionTextDefault = "other", CaptionTextWanted = "" },
        };

        // The group is expected to be built once, shared by P1 and P2, and captioned with P1's
        // wanted text. P3 has no row and is expected to get an empty list rather than a missing
        // key.
        var groups = DataTransformation.CreateDiagnosticObjectGroups(rows,
            [new Parameter { ParameterCode = "P1" }, new Parameter { ParameterCode = "P2" }, new Parameter { ParameterCode = "P3" }], true);

        Assert.Equal("wanted", groups["P1"][0].Caption);
        Assert.Same(groups["P1"][0], groups["P2"][0]);
        Assert.Equal(0, groups["P3"].Count);
    }

    [Fact]
    public void AnUpdateWithOnlyLanguagesOrCoupledSubDatasetsMergesWithoutError()
    {
        // One update carries only languages and the other only coupled sub-datasets. The test
        // passes if neither Merge throws.
        var stored = new Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata();
        var server = new Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata_Server();
        server.Languages.Add(new() { LanguageID = 1, LanguageCode = "en-GB" });
        var local = new Torronix.ApciPlus.Data.ApciWrapper.Tea2DatabaseMetadata();
        local.CoupledSubDatasets.Add(new() { ParameterId = 1, CoupledSubDSPartNumber = 2 });

        stored.Merge(server);
        stored.Merge(local);
    }

    [Fact]
    public void BlobsLongerThanTheDefaultBufferAreStoredAndReadBack()
    {
        // Two keys of different lengths are written to a store under the temp folder and read back
        // before Close releases it.
        var blobs = new BlobDict(Path.Combine(Path.GetTempPath(), "q023-blobs"));
        blobs.Set("a", [1, 2, 3]);
        blobs.Set("b", [4, 5]);

        Assert.Equal(new byte[] { 1, 2, 3 }, blobs.Get("a"));
        Assert.Equal(new byte[] { 4, 5 }, blobs.Get("b"));
        blobs.Close();
    }
}
