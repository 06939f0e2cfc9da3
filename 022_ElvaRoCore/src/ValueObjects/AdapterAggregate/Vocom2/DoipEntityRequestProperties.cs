/*
 * Value object that carries a single EntityRequestProperty flags value.
 */
using ElvaRo.SharedKernel.ValueObjects;

namespace ElvaRo.Core.ValueObjects.AdapterAggregate.Vocom2;

public class DoipEntityRequestProperties : ValueObjectBase<DoipEntityRequestProperties, IDoipEntityRequestProperties>, IDoipEntityRequestProperties
{
    public EntityRequestProperty Flags { get; set; }
}
