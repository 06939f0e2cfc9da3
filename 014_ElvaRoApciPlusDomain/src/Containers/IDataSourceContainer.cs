/*
 * Pairs a J1587 container with an ISO 15765 container behind one Merge.
 */
namespace ElvaRo.ApciPlus.Domain.Containers
{
    public interface IDataSourceContainer
    {
        IJ1587Container J1587 { get; }
        IIso15765Container Iso15765 { get; }
        void Merge(IDataSourceContainer container, bool overrideCurrentData = true);
    }
}
