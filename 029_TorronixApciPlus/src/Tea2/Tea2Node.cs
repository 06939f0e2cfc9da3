/*
 * Represents one TEA2 ECU, identified only by its one-byte MID, and holds its identification data,
 * parameter and fault collections and a fault count. Equality, hashing and ToString depend on the
 * Tea2NodeId alone. Result objects fill the node through the Fill overloads, which pass the node
 * itself to the results object. Parameters written afterwards are collected with GetChanges and
 * then marked unchanged with CommitChanges. Tests, parameter control and endorsement key members
 * throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2.Entities;

using System.Linq;

namespace Torronix.ApciPlus.Tea2
{
    public class Tea2Node : INode, IElement, ICloneable
    {
        public IList<IFingerprints> Fingerprints { get; } = new List<IFingerprints>();
        /// <summary>
        /// Starts as MID 0, but every constructor here assigns its own id.
        /// </summary>
        private Tea2NodeId id = new Tea2NodeId(0); 
        private readonly ParameterDictionary parameterList = new ParameterDictionary();
        private readonly FaultDictionary faultList = new FaultDictionary();
        /// <summary>
        /// Kept separately from faultList, so adding faults does not update it and setting it does
        /// not touch the fault collection.
        /// </summary>
        private ushort faultCount;

        /// <summary>
        /// Leaves Identification null, so MswPartnumber and Ds1Partnumber return null and
        /// ToLongString gives only the MID.
        /// </summary>
        public Tea2Node(Tea2NodeId id)
        {
            this.id = id;
        }

        public Tea2Node(byte mid)
            : this(new Tea2NodeId(mid))
        {
        }

        public Tea2Node(MidInfo midInfo)
            : this(new Tea2NodeId(midInfo.Mid))
        {
            // Only the TEA architecture gets a Components container. For any other architecture,
            // null is passed and the node keeps the raw SAE hardware and software strings instead.
            Components comp = (midInfo.Architecture == (ushort)ArchitectureType.TEA)? new Components() : null;
            
            Identification = new EcuIdentification(comp, midInfo);

            //Store extracted midinfo in dedicated properties on the Tea2 node
            if (midInfo.Architecture == (ushort)ArchitectureType.TEA)
            {
                // Each entry takes its part number and issue from midInfo. MswPartnumber and
                // Ds1Partnumber later find these entries by module type.
                Identification.Components.Add(ModuleType.HW, null, midInfo.HwPartNumber, midInfo.HwIssue);
                Identification.Components.Add(ModuleType.MSW, null, midInfo.SwPartNumber, midInfo.SwIssue);
                Identification.Components.Add(ModuleType.DS1, null, midInfo.Ds1PartNumber, midInfo.Ds1Issue);
                Identification.Components.Add(ModuleType.DS2, null, midInfo.Ds2PartNumber, midInfo.Ds2Issue);

                Identification.Make = midInfo.Make;
                Identification.SerialNumber = midInfo.SerialNumber;
            }
            else //Architecture = SAE
            {
                Identification.RawHwInfo = midInfo.RawHwInfo;
                Identification.RawSwInfo = midInfo.RawSwInfo;
                Identification.Make = midInfo.Make;
            }
        }

        /// <summary>
        /// Copies only the id and Identification. Parameters, faults, fault count, fingerprints,
        /// ParameterContext and MidCaption start at their defaults, so a clone carries no read
        /// data.
        /// </summary>
        public Tea2Node(Tea2Node other)
        {
            this.id = other.id;
            this.Identification = other.Identification;
        }

        public EcuIdentification Identification { get; }

        /// <summary>
        /// Nodes with the same MID are equal even when their identification, parameters or faults
        /// differ, so a clone equals its source.
        /// </summary>
        public override bool Equals(object obj)
        {
            var node = obj as Tea2Node;
            if (node == null)
            {
                return false;
            }
            return (node.id.Equals(this.id));
        }

        public override int GetHashCode()
        {
            return this.id.GetHashCode();
        }

        public override string ToString()
        {
            return Mid.ToString();
        }

        public string ToLongString()
        {
            // For MID 36 with MSW part "12345" and no DS1 part, the result is "36,12345"; a node
            // with no identification gives just "36".
            var result = new StringBuilder();

            result.Append(Mid.ToString());
            if (this.MswPartnumber != null)
            {
                result.Append(',');
                result.Append(this.MswPartnumber);
            }

            if (this.Ds1Partnumber != null)
            {
                result.Append(',');
                result.Append(this.Ds1Partnumber);
            }

            return result.ToString();
        }

        public object Clone()
        {
            return new Tea2Node(this);
        }

        public byte Mid
        {
            get { return id.Mid; }
        }

        INodeId INode.Id
        {
            get { return Id; }
        }

        public Tea2NodeId Id
        {
            get { return id; }
        }

        /// <summary>
        /// Returns the internal dictionary itself, so whatever a caller adds here is what
        /// GetChanges and CommitChanges iterate.
        /// </summary>
        public IList<IParameter> Parameters
        {
            get { return parameterList; }
        }

        public IList<IFault> Faults
        {
            get { return faultList; }
        }

        [Obsolete("Not supported for Tea2.")]
        public IList<IOnVehicleTest> Tests
        {
            get
            {
                throw new NotSupportedException("Not supported for Tea2.");
            }
        }

        public string MswPartnumber
        {
            get
            {
                if ((Identification == null) || (Identification.Components == null))
                    return null;

                // Depends on at least one MSW component being present; when several exist, the
                // first match supplies the part number.
                return Identification.Components.GetSameModuleType(ModuleType.MSW).First().PartNumber;
            }
        }

        public string Ds1Partnumber
        {
            get
            {
                if ((Identification == null) || (Identification.Components == null))
                    return null;

                return Identification.Components.GetSameModuleType(ModuleType.DS1).First().PartNumber;
            }
        }

        // Fills all possible information (parameters and faults).
        // Flow: Instance paramater -> Fill paramter -> Command.Call(...)

        public void Fill(IParameterResults results)
        {
            // The results object receives this node and writes its data into it; the other Fill
            // overloads work the same way.
            results.Fill(this);
        }

        public void Fill(IFaultResults result)
        {
            result.Fill(this);
        }

        public void Fill(IFaultCountResults results)
        {
            results.Fill(this);
        }

        [Obsolete("Not supported for Tea2.")]
        public void Fill(IOnVehicleTestRequestResults results)
        {
            throw new NotSupportedException("Not supported for Tea2.");
        }

        [Obsolete("Not supported for Tea2.")]
        public void Fill(IOnVehicleTestRunResults results)
        {
            throw new NotSupportedException("Not supported for Tea2.");
        }

        [Obsolete("Not supported for Tea2.")]
        public void Fill(IParameterControlResults results)
        {
            throw new NotSupportedException("Not supported for Tea2.");
        }

        public ushort FaultCount
        {
            get
            {
                return faultCount;
            }
            set
            {
                faultCount = value;
            }
        }

        // Returns a list of all parameters which has been written into
        public IList<IParameter> GetChanges()
        {
            var elements = new List<IParameter>();

            if (parameterList != null)
            {
                foreach (IParameter parameter in parameterList)
                {
                    // A parameter counts as changed only when it has a value and its changed flag
                    // is set, so flagged parameters without a value are skipped.
                    if (parameter.Value.HasValue && parameter.Value.IsValueChanged)
                    {
                        elements.Add(parameter);
                    }
                }
            }

            return elements;
        }

        // Marks all parameters IsValueChanged as false.
        public void CommitChanges()
        {
            if (parameterList != null)
            {
                foreach (IParameter parameter in parameterList)
                {
                    // Parameters without a definition keep their changed flag here, so they still
                    // appear in GetChanges if they have a value.
                    if (parameter.HasDefinition && parameter.Value.HasValue)
                    {
                        parameter.Value.ResetValueChanged();
                    }
                }
            }
        }

        public ParameterContext ParameterContext { get; set; }

        /// <summary>
        /// Use this method to read fingerprints from this instance of <see cref="Tea2Node"/>
        /// </summary>
        /// <param name="results">Container that will hold result</param>
        /// <example>
        /// <code><![CDATA[
        /// var node = session.NodeList[0];
        /// var result = new FingerprintResults();
        /// node.Fill(result);
        /// 
        /// var fingerprintsList = result.Results;
        /// ]]></code>
        /// </example>
        public void Fill(IFingerprintResults results)
        {
            results.Fill(this);
        }

        /// <summary>
        /// Use this method to read Endorsement Key from this instance of <see cref="Tea2Node"/>
        /// </summary>
        /// <param name="result">Container that will hold result</param>
        [Obsolete("Not supported for Tea2")]
        public void Fill(IEndorsementKeyResult result)
        {
            throw new NotSupportedException("Not supported for Tea2");
        }

        /// <summary>
        /// Only assemblies with internal access can set this; it stays null until they do.
        /// </summary>
        public string MidCaption { get; internal set; }

        [Obsolete("Not supported for Tea2.")]
        public IEndorsementKeyResult EndorsementKeyResult
        {
            get
            {
                throw new NotSupportedException("Not supported for Tea2.");
            }
            set
            {
                throw new NotSupportedException("Not supported for Tea2.");
            }
        }
    }
}
