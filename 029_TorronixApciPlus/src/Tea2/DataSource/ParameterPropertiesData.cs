/*
 * Holds parameter properties together with a live, writable list of errors. ParameterProperties is
 * a two-level map, first by a byte key and then by a string key, to ParameterData records. It
 * starts empty, and only this assembly can replace it. ParameterData bundles a binding, an
 * internal ParameterStruct, a caption, a description and a type.
 */
using System;
using System.Collections.Generic;

namespace Torronix.ApciPlus.Tea2.DataSource
{
    public class ParameterPropertiesData
    {
        private List<Exception> errors = new List<Exception>();

        public IList<Exception> Errors { get { return errors; } }

        public Dictionary<byte, Dictionary<string, ParameterData>> ParameterProperties { get; internal set; } = new Dictionary<byte, Dictionary<string, ParameterData>>();
    }

    public class ParameterData
    {
        public ParameterData()
        {
            
        }
        public ParameterBinding ParameterBinding { get; set; }
        
        internal Torronix.ApciPlus.ApciWrapper.ApciDb.ParameterStruct ParStruct { get; set; }
        
        public string Caption { get; set; }
        
        public string Description { get; set; }

        public ParameterType ParameterType { get; internal set; }
    }
}
