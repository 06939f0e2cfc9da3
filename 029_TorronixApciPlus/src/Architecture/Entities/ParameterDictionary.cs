/*
 * A collection of parameters keyed by each parameter's Id, so items can be found by IParameterId
 * while keeping list order; the copy constructor re-adds every item from another dictionary.
 */
using System.Collections.ObjectModel;

namespace Torronix.ApciPlus.Architecture.Entities;

public class ParameterDictionary : KeyedCollection<IParameterId, IParameter>
{
    public ParameterDictionary()
    {
        // must be here otherwise serialization doesn't work
    }

    public ParameterDictionary(ParameterDictionary other)
    {
        foreach (IParameter param in other)
        {
            Add(param);
        }
    }

    protected override IParameterId GetKeyForItem(IParameter parameter)
    {
        return parameter.Id;
    }
}
