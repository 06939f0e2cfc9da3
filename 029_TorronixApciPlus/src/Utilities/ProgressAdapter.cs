/*
 * Forwards each (Progress, object) report to an IProgress of another type by passing the tuple
 * through the supplied mapping function.
 */
using System;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Tasks;

namespace Torronix.ApciPlus.Utilities;

internal class ProgressAdapter<T> : IProgress<(Progress, object)>
{
    private readonly IProgress<T> _target;
    private readonly Func<(Progress, object), T> _mapper;

    public ProgressAdapter(IProgress<T> target, Func<(Progress, object), T> mapper)
    {
        _target = target;
        _mapper = mapper;
    }

    public void Report((Progress, object) values)
    {
        // A null target turns reporting into a no-op, and the mapper is never called.
        _target?.Report(_mapper((values.Item1, values.Item2)));
    }
}
