/*
 * A list of application components that also carries an Exception and raw MessageData; the second
 * constructor adds the given items in their order.
 */
using System;
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class ApplicationComponents : List<IApplicationComponent>, IApplicationComponents
    {
        public ApplicationComponents()
        { }

        public ApplicationComponents(IEnumerable<IApplicationComponent> applicationComponents)
        {
            // A null sequence makes AddRange throw ArgumentNullException.
            AddRange(applicationComponents);
        }
        public Exception Exception { get; set; }
        public byte[] MessageData  { get; set; }
    }
}
