/*
 * Package states from DownloadPending (0) through Failed (6), numbered implicitly.
 */
namespace Dordera.ProdCom.Types.Model.Package
{
    public enum PackageState
    {
        DownloadPending,
        Downloading,
        Cached,
        ReportPending,
        Reporting,
        Reported,
        Failed
    }
}
