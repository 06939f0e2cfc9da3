/*
 * Presents a Tea2Plus parameter and a Tea2 parameter as one IParameter. Most read-only properties
 * return the Tea2Plus part's value and fall back to the Tea2 part only when the Tea2Plus part is
 * null. Setters and the change-flag methods write to every part that is not null. Value wraps the
 * two parts' primitive records in a new mixed record. The XML export methods prefer the Tea2Plus
 * part, except when its code matches the static illegally-defined code, which test code can swap
 * through two internal hooks.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2.ValueRecord;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.MixedArchitectures
{
    public class MixedParameter : IParameter
    {
        /// <summary>
        /// Shared by all instances; the constructor check and Value pass their exceptions through
        /// log.Error and throw what it returns.
        /// </summary>
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(MixedParameter)));
        
        // This is needed as some actually illegalyDefined parameters are expected to be ignored silently
        private const string IllegalyDefinedParameter = "ai";
        /// <summary>
        /// Mutable static copy of the constant, so it is shared by every instance and by every
        /// thread. The test hooks below replace it, and IsParameterKnownToBeIllegalyDefined
        /// compares lowercased codes against it.
        /// </summary>
        private static string illegalyDefinedParameter = IllegalyDefinedParameter;

        private Tea2PlusParameter tea2PlusParameter;
        private Tea2.Tea2Parameter tea2Parameter;

        /// <summary>
        /// Uses the Tea2Plus text when that part exists; otherwise it uses the Tea2 text.
        /// </summary>
        public override string ToString()
        {
            if (tea2PlusParameter == null) return tea2Parameter.ToString();
            return tea2PlusParameter.ToString();
        }

        /// <summary>
        /// Validation runs before the fields are assigned, so a failed check leaves no half-built
        /// object.
        /// </summary>
        public MixedParameter(Tea2PlusParameter tea2PlusParameter, Tea2.Tea2Parameter tea2Parameter)
        {
            ValidateArguments(tea2PlusParameter, tea2Parameter);
            this.tea2PlusParameter = tea2PlusParameter;
            this.tea2Parameter = tea2Parameter;
        }

        /// <summary>
        /// Both parameters must carry an IPrimitiveRecord value, because Value later builds a mixed
        /// record from the two. If both lack one, the message names the Tea2Plus parameter, since
        /// it is tested first.
        /// </summary>
        private void ValidateArguments(Tea2PlusParameter tea2PlusParameter, Tea2.Tea2Parameter tea2Parameter)
        {
            var tea2plusRecord = tea2PlusParameter.Value as IPrimitiveRecord;
            var tea2Record = tea2Parameter.Value as IPrimitiveRecord;
            if (tea2plusRecord == null || tea2Record == null)
            {
                throw log.Error(new ArgumentException(
                    string.Format("The {0} has not a primitive record.", tea2plusRecord == null ? "Tea2Plus parameter" : "Tea2 parameter")));
            }
        }

        public IParameterId Id
        {
            get { return tea2PlusParameter == null ? tea2Parameter.Id : tea2PlusParameter.Id; }
        }

        /// <summary>
        /// Each read builds a new mixed record rather than returning a cached one. The kind comes
        /// from the Tea2Plus record alone, tested as scalar, then string, then bool. A record that
        /// is none of these falls through to the exception.
        /// </summary>
        public IValueRecord Value
        {
            get
            {
                var tea2plusRecord = tea2PlusParameter.Value as IPrimitiveRecord;
                var tea2Record = tea2Parameter.Value as IPrimitiveRecord;
                if (tea2plusRecord != null && tea2Record != null)
                {
                    if (tea2plusRecord.IsScalar) return new MixedScalarRecord(tea2Record, tea2plusRecord);
                    if (tea2plusRecord.IsString) return new MixedStringRecord(tea2Record, tea2plusRecord);
                    if (tea2plusRecord.IsBool) return new MixedBoolRecord(tea2Record, tea2plusRecord);
                }
                throw log.Error(new InvalidOperationException(string.Format("The {0} has not a primitive record.", 
                    tea2plusRecord == null ? "Tea2Plus parameter" : "Tea2 parameter")));
            }
        }

        public PrimitiveValue PrimitiveValue
        {
            get { return tea2PlusParameter == null ? tea2Parameter.PrimitiveValue : tea2PlusParameter.PrimitiveValue; }
            // Writes the same value to each part that is not null, so the two parts stay in step.
            // The getter still reads only one of them.
            set
            {
                if (tea2PlusParameter != null)
                    tea2PlusParameter.PrimitiveValue = value;
                
                if (tea2Parameter != null)
                    tea2Parameter.PrimitiveValue = value;
            }
        }

        public bool HasDefinition
        {
            get { return tea2PlusParameter == null ? tea2Parameter.HasDefinition : tea2PlusParameter.HasDefinition; }
        }

        /// <summary>
        /// Read only from the Tea2Plus part, with no Tea2 fallback as the neighbouring properties
        /// have.
        /// </summary>
        public AccessModeType AccessMode
        {
            get { return tea2PlusParameter.AccessMode; }
        }

        public bool Changed
        {
            // Reports the flag of one part only (Tea2Plus if present), while ResetChanged and
            // SetChanged below act on both parts.
            get { return tea2PlusParameter == null ? tea2Parameter.Changed : tea2PlusParameter.Changed; }
        }

        public void ResetChanged()
        {
            if(tea2PlusParameter != null) tea2PlusParameter.ResetChanged();
            if(tea2Parameter != null) tea2Parameter.ResetChanged();
        }

        public void SetChanged()
        {
            if(tea2PlusParameter != null) tea2PlusParameter.SetChanged();
            if(tea2Parameter != null) tea2Parameter.SetChanged();
        }

        public string Caption
        {
            get { return tea2PlusParameter == null ? tea2Parameter.Caption : tea2PlusParameter.Caption; }
        }

        public string Description
        {
            get { return tea2PlusParameter == null ? tea2Parameter.Description : tea2PlusParameter.Description; }
        }

        public bool AreTextsTranslated
        {
            get { return tea2PlusParameter == null ? tea2Parameter.AreTextsTranslated : tea2PlusParameter.AreTextsTranslated; }
        }

        public bool GUIVisible
        {
            get { return tea2PlusParameter == null ? tea2Parameter.GUIVisible : tea2PlusParameter.GUIVisible; }
            // Like PrimitiveValue, it sets both non-null parts but reads back only one of them.
            set
            {
                if (tea2PlusParameter != null)
                    tea2PlusParameter.GUIVisible = value;

                if (tea2Parameter != null)
                    tea2Parameter.GUIVisible = value;
            }
        }

        /// <summary>
        /// When both parts exist and both conditions are non-empty, they are joined as "Tea2Plus
        /// &amp;&amp; Tea2". For example, "A" and "B" give "A &amp;&amp; B". If only one is
        /// non-empty, that one is returned. If both are empty, the Tea2 value is returned as it is,
        /// which may be null or empty.
        /// </summary>
        public string DisplayCondition
        {
            get
            {
                if (tea2PlusParameter != null && tea2Parameter != null)
                {
                    if (!string.IsNullOrEmpty(tea2Parameter.DisplayCondition) && !string.IsNullOrEmpty(tea2PlusParameter.DisplayCondition))
                        return string.Format("{0} && {1}", tea2PlusParameter.DisplayCondition, tea2Parameter.DisplayCondition);

                    if (string.IsNullOrEmpty(tea2Parameter.DisplayCondition))
                        return tea2PlusParameter.DisplayCondition;

                    return tea2Parameter.DisplayCondition;
                }
                return tea2PlusParameter == null ? tea2Parameter.DisplayCondition : tea2PlusParameter.DisplayCondition;
            }
        }

        /// <summary>
        /// Lowercases the code because the comparison in IsParameterKnownToBeIllegalyDefined
        /// lowercases the parameter code. This changes the static value for every instance until
        /// ResetIllegalyDefinedParameterForTestCase runs.
        /// </summary>
        internal static void SetIllegalyDefinedParameterForTestCase(string code)
        {
            illegalyDefinedParameter = code.ToLowerInvariant();
        }
        
        internal static void ResetIllegalyDefinedParameterForTestCase()
        {
            illegalyDefinedParameter = IllegalyDefinedParameter;
        }

        /// <summary>
        /// Case-insensitive match of the Tea2Plus parameter's code against the current static code.
        /// It returns false for a null parameter.
        /// </summary>
        internal static bool IsParameterKnownToBeIllegalyDefined(Tea2PlusParameter tea2PlusParameter)
        {
            // This is needed as some actually illegalyDefined parameters are expected to be ignored silently
            return tea2PlusParameter != null && tea2PlusParameter.Id.Code.ToLowerInvariant().Equals(illegalyDefinedParameter);
        }

        /// <summary>
        /// A Tea2Plus part that is not null and not the illegally-defined code wins. Otherwise the
        /// Tea2 part is used, and the method throws only when neither part can serve.
        /// </summary>
        public string ExportGlobalObjectsToXml()
        {
            if (tea2PlusParameter != null && !IsParameterKnownToBeIllegalyDefined(tea2PlusParameter))
                return tea2PlusParameter.ExportGlobalObjectsToXml();

            if (tea2Parameter != null)
                return tea2Parameter.ExportGlobalObjectsToXml();
            
            throw new InvalidOperationException("Can't export global objects to Xml. Both parameters, tea2Parameter and tea2PlusParameter, are NULL.");                
        }

        /// <summary>
        /// Same selection order as ExportGlobalObjectsToXml; the exception text is shared with it.
        /// </summary>
        public string ExportDefinitionToXml()
        {
            if (tea2PlusParameter != null && !IsParameterKnownToBeIllegalyDefined(tea2PlusParameter))
                return tea2PlusParameter.ExportDefinitionToXml();
            
            if (tea2Parameter != null)
                return tea2Parameter.ExportDefinitionToXml();
            
            throw new InvalidOperationException("Can't export global objects to Xml. Both parameters, tea2Parameter and tea2PlusParameter, are NULL.");
        }

        /// <summary>
        /// Same selection order; useDefaultCaptions is passed through unchanged to whichever part
        /// is chosen.
        /// </summary>
        public string ExportValueToXml(bool useDefaultCaptions)
        {
            if (tea2PlusParameter != null && !IsParameterKnownToBeIllegalyDefined(tea2PlusParameter))
                return (tea2PlusParameter).ExportValueToXml(useDefaultCaptions);

            if (tea2Parameter != null)
                return (tea2Parameter).ExportValueToXml(useDefaultCaptions);
            
            throw new InvalidOperationException("Can't export global objects to Xml. Both parameters, tea2Parameter and tea2PlusParameter, are NULL.");
        }

        /// <summary>
        /// Shorthand for exporting with useDefaultCaptions set to false.
        /// </summary>
        public string ExportValueToXml()
        {
            return ExportValueToXml(false);
        }

        /// <summary>
        /// Imports the same string into each part that is not null, so both keep the same value.
        /// </summary>
        public void ImportValueFromXml(string parameterValue)
        {
            if(tea2PlusParameter != null)
                tea2PlusParameter.ImportValueFromXml(parameterValue);

            if (tea2Parameter != null)
                tea2Parameter.ImportValueFromXml(parameterValue);
        }

        /// <summary>
        /// Builds a new list on each read: Tea2Plus nodes first, then Tea2 nodes. A node that
        /// appears in both parts is listed twice.
        /// </summary>
        public IIndexable<INodeId> SourceNodes
        {
            get
            {
                var list = new List<INodeId>();
                
                foreach (var s in tea2PlusParameter.SourceNodes)
                    list.Add(s);
                
                foreach(var s in tea2Parameter.SourceNodes)
                    list.Add(s);
                
                return list.ToIndexable();
            }
        }

        public Tea2PlusParameter Tea2PlusParameter
        { 
            get
            {
                return tea2PlusParameter;
            }
            // Lets code in the same assembly replace the Tea2Plus part after construction; the
            // constructor's primitive-record check does not run here.
            internal set
            {
                tea2PlusParameter = value;
            }
                
        }

        public Tea2.Tea2Parameter Tea2Parameter
        {
            get
            {
                return tea2Parameter;
            }
            internal set
            {
                tea2Parameter = value;
            }

        }

        /// <summary>
        /// Unwraps the Tea2 part. The result is null if that part was set to null.
        /// </summary>
        public static explicit operator Tea2.Tea2Parameter(MixedParameter parameter)
        {
            return parameter.Tea2Parameter;
        }

        public static explicit operator Tea2PlusParameter(MixedParameter parameter)
        {
            return parameter.Tea2PlusParameter;
        }
    }
}
