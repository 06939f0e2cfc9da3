/*
 * An enumerable, indexable set of build components with a Count, the MessageData bytes and an
 * Exception for the set as a whole.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IBuildComponents : IEnumerable<IBuildComponent>
    {
        Exception Exception { get; }
        int Count { get; }
        byte[] MessageData { get; }
        IBuildComponent this[int i] { get; }
    }
}
