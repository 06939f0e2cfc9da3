using ElvaRo.ApciPlus.Domain.JsonConverters;
using Newtonsoft.Json;
using ElvaRo.ApciPlus.Interfaces;

namespace ElvaRo.ApciPlus.Domain.Containers;

/// <summary>
/// Represents a container that holds data source metadata as required by both J1587 and ISO15765 protocol.
/// </summary>
[Serializable]
public class DataSourceContainer : IDataSourceContainer
{
    /// <summary>
    /// Represents ISO15765 specific data source metadata and parameters.
    /// </summary>
    [JsonConverter(typeof(Iso15765ContainerConverter))]
    public IIso15765Container Iso15765 { get; set; }

    /// <summary>
    /// Represents J1587 specific data source metadata and parameters.
    /// </summary>
    [JsonConverter(typeof(J1587ContainerConverter))]
    public IJ1587Container J1587 { get; set; }

    /// <summary>
    /// A method that merges container, nested containers will be merged as well depending on the parameter overrideCurrentData.
    /// </summary>
    public void Merge(IDataSourceContainer container, bool overrideCurrentData = true)
    {
        // A null container leaves the current data unchanged rather than throwing.
        if (container == null)
            return;

        // Merging a container into itself is skipped, so it never reads from the same collections
        // it is writing to.
        if (container == this)
            return;

        // Each protocol merges on its own, so a source that carries only J1587 data leaves the
        // existing ISO15765 data as it was.
        MergeIso15765(container.Iso15765, overrideCurrentData);
        MergeJ1587(container.J1587, overrideCurrentData);
    }

    private void MergeIso15765(IIso15765Container newIso15765Container, bool overrideCurrentData = true)
    {
        if (newIso15765Container == null)
            return;

        // The nested container is created only when there is incoming data, so an empty source
        // never adds an empty protocol section.
        Iso15765 ??= new Iso15765Container();
        Iso15765.Merge(newIso15765Container, overrideCurrentData);
    }

    private void MergeJ1587(IJ1587Container newJ1587Container, bool overrideCurrentData = true)
    {
        if (newJ1587Container == null)
            return;

        // Same rule as for ISO15765: create on demand, then merge into it.
        J1587 ??= new J1587Container();
        J1587.Merge(newJ1587Container, overrideCurrentData);
    }
}
