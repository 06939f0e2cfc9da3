/*
 * A list of build components that also carries an Exception and raw MessageData; the copying
 * constructor adds the given items in their order.
 */
using System;
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class BuildComponents : List<IBuildComponent>, IBuildComponents
    {
        public BuildComponents()
        { }

        public BuildComponents(IEnumerable<IBuildComponent> buildComponents)
        {
            AddRange(buildComponents);
        }
        public Exception Exception { get; set; }
        public byte[] MessageData { get; set; }
    }
}
