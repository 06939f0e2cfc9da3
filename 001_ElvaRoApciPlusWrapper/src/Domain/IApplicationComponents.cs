/*
 * An enumerable, indexable set of application components with a Count, the MessageData bytes and
 * an Exception for the set as a whole.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IApplicationComponents : IEnumerable<IApplicationComponent>
    {
        Exception Exception { get; }
        int Count { get; }
        byte[] MessageData { get; }
        IApplicationComponent this[int i] { get; }
    }
}
