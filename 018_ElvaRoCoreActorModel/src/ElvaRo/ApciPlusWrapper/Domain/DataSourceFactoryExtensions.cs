/*
 * Picks a data source from connection and product details: it derives a chassis key and a source
 * type, then passes both to the factory.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain;

internal static class DataSourceFactoryExtensions
{
    private const string DefaultChassisId = "Default";

    [return: NotNull]
    public static IDataSource CreateDataSource(
        [DisallowNull] this IDataSourceFactory self,
        [DisallowNull] IConnectionInformation connectionInformation,
        [DisallowNull] IProductInformation productinformation)
    {
        ArgumentNullException.ThrowIfNull(self);
        ArgumentNullException.ThrowIfNull(connectionInformation);
        ArgumentNullException.ThrowIfNull(productinformation);

        // A null or empty chassis identifier falls back to the literal key "Default" instead of
        // failing.
        var chassisId = ChassisIdentifier.IsNullOrEmpty(productinformation.ChassisId)
            ? DefaultChassisId
            : productinformation.ChassisId.ToString();
        var dataSourceType = connectionInformation.GetDataSourceType();
        // Calls the factory's own (string, DataSourceType) overload; this extension only adapts
        // the arguments.
        return self.CreateDataSource(chassisId, dataSourceType);
    }

    /// <summary>
    /// Precedence matters: the standalone connection mode wins over internet connectivity, and
    /// anything other than Online connectivity is treated as offline.
    /// </summary>
    public static DataSourceType GetDataSourceType([DisallowNull] this IConnectionInformation self)
    {
        ArgumentNullException.ThrowIfNull(self);

        // Example: a standalone connection mode with Online connectivity still yields Odx, because
        // this check runs first.
        if (self.ConnectionMode is IStandaloneNonTorronixGroupConnectionMode)
        {
            return DataSourceType.Odx;
        }
        else if (self.InternetConnectivity is InternetConnectivityType.Online)
        {
            return DataSourceType.Memory;
        }
        else
        {
            return DataSourceType.Cached;
        }
    }
}
