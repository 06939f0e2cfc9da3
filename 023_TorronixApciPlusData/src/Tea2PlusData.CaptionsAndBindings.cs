/*
 * Answers caption, parameter binding, parameter presentation, DID and failure-component lookups
 * from the cached TEA core database, each under a read lock taken from PatchLocker for
 * _teacoreContextKey. Rows come from cacheContext or TEACoreContext.CachedDatabaseAll, and their
 * default caption and caption id are wrapped in TextPropertyValue objects. Where translated text
 * is wanted, those objects go through FillWithTranslatedCaptions before the result is returned.
 * Failure-component and DID queries first turn a main software (MSW) part number into an id, and
 * id 0 gives an empty result. Several methods call each other and so take the read lock again
 * while already holding it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Data.Cache;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Data.Entities;
using TeaCoreContext = Torronix.ApciPlus.Data.TEACoreContext;

namespace Torronix.ApciPlus.Data
{
    public partial class Tea2PlusData :
        Architecture.ValueRecord.IParameterMetadataSource,
        IDataSource,
        IDisposable,
        IWantCaptions,
        Architecture.ValueRecord.IParameterBindingSource,
        Architecture.ValueRecord.IParameterDataSource,
        Architecture.ValueRecord.IParameterPresentationSource,
        ILanguageData,
        IDtcDataSource,
        IFailureComponentDataSource,
        ISecuritySource,
        INodeNameCaptionSource,
        Architecture.ValueRecord.IParameterDidInfoSource,
        Architecture.ValueRecord.IMinMaxParameterSource,
        IOnVehicleTestDataSource,
        IComponentCaptionDataSource,
        IUnitDataSource,
        ITextDataSource,
        IDiagnosticObjectGroupDataSource,
        IHardwareInformationSource,
        ISoftwareInformationSource,
        IDtcImplementationInfoSource,
        IParameterCodesSource,
        IT3DataSource,
        IAuthorizedUsageGroupSource
    {
        public IDictionary<uint, string> GetCaptions(IEnumerable<uint> captionIds)
        {
            // The read lock is held for the whole lookup and released when the using block
            // disposes it.
            using (TeaCoreContext.PatchLocker.WaitUntilOkayToRead(this._teacoreContextKey))
            {
                Dictionary<uint, string> result = new Dictionary<uint, string>();
                foreach (uint id in captionIds)
                {
                    // Ids whose caption is null are left out, so the result can have fewer entries
                    // than the input. An id given twice with a non-null caption makes Add throw
                    // ArgumentException.
                    string text = this.TEACoreContext.GetCaption(id, null);
                    if (text != null)
                        result.Add(id, text);
                }

                return result;
            }
        }

        public Dictionary<NodeName, NodeNameCaptions> GetCaptions(IEnumerable<NodeName> nodeNames)
        {
            using (TeaCoreContext.PatchLocker.WaitUntilOkayToRead(this._teacoreContextKey))
            {
                Dictionary<NodeName, NodeNameCaptions> result = new Dictionary<NodeName, NodeNameCaptions>();
                // These lists keep one entry per input node, duplicates included. The three
                // lookups below each return a dictionary keyed by family, by family and type, or
                // by position.
                List<UInt16> nodeFamilies = new List<UInt16>();
                List<Pair<UInt16, UInt16>> nodeFamilyAndTypes = new List<Pair<UInt16, UInt16>>();
                List<UInt16> nodePositions = new List<UInt16>();

                foreach (NodeName nodeName in nodeNames)
                {
                    nodeFamilies.Add(nodeName.NodeFamily);
                    nodeFamilyAndTypes.Add(new Pair<ushort, ushort>(nodeName.NodeFamily, nodeName.NodeType));
                    nodePositions.Add(nodeName.NodePosition);
                }

                // All three kinds of caption are collected so that a single
                // FillWithTranslatedCaptions call covers them.
                List<TextPropertyValue> allTextProperties = new List<TextPropertyValue>();
                Dictionary<UInt16, NodeNameTexts> families = GetFamilyTextProperties(nodeFamilies);
                Dictionary<Pair<UInt16, UInt16>, NodeNameTexts> types = GetTypeTextProperties(nodeFamilyAndTypes);
                Dictionary<UInt16, NodeNameTexts> positions = GetPositionTextProperties(nodePositions);

                allTextProperties.AddRange(families.Values.Select(t => t.Caption));
                allTextProperties.AddRange(types.Values.Select(t => t.Caption));
                allTextProperties.AddRange(positions.Values.Select(t => t.Caption));

                // The loop below reads captions back through the same TextPropertyValue objects
                // held in families, types and positions, so this call has to come before it.
                FillWithTranslatedCaptions(allTextProperties);

                // And now retrieve the strings.
                foreach (NodeName nodeName in nodeNames)
                {
                    NodeNameTexts family;
                    // A node gets an entry only if both its family and its family/type pair were
                    // found. A node that repeats an earlier one is skipped, so Add cannot throw
                    // here.
                    if (families.TryGetValue(nodeName.NodeFamily, out family) && types.ContainsKey(new Pair<ushort, ushort>(nodeName.NodeFamily, nodeName.NodeType)) && !result.ContainsKey(nodeName))
                    {
                        NodeNameTexts type = types[new Pair<ushort, ushort>(nodeName.NodeFamily, nodeName.NodeType)];
                        NodeNameTexts position = null;
                        NodeNameTexts p;
                        if (positions.TryGetValue(nodeName.NodePosition, out p))
                            position = p;

                        // A missing position is not an error. For example, with family and type
                        // found but no position row, the position caption and position description
                        // are both empty strings.
                        NodeNameCaptions ncc = new NodeNameCaptions(family.Caption.ToString(), type.Caption.ToString(), position != null ? position.Caption.ToString() : "", family.Description, type.Description, position != null ? position.Description : "");
                        result.Add(nodeName, ncc);
                    }
                }

                return result;
            }
        }

        private Dictionary<UInt16, NodeNameTexts> GetFamilyTextProperties(List<UInt16> nodeFamilies)
        {
            using (TeaCoreContext.PatchLocker.WaitUntilOkayToRead(this._teacoreContextKey))
            {
                // The family lookup is done entirely by cacheContext.
                return cacheContext.GetFamilyTextProperties(nodeFamilies);
            }
        }

        private Dictionary<Pair<UInt16, UInt16>, NodeNameTexts> GetTypeTextProperties(List<Pair<UInt16, UInt16>> nodeFamilyAndTypes)
        {
            using (TeaCoreContext.PatchLocker.WaitUntilOkayToRead(this._teacoreContextKey))
            {
                // nodeFamilies is lazy, so the Contains check below enumerates it again for every
                // NodeNameType.
                IEnumerable<ushort> nodeFamilies = nodeFamilyAndTypes.Select(n => n.first);

                // filteredFamilies is also lazy, so each SingleOrDefault call below runs the
                // filter over all NodeNameTypes again.
                IEnumerable<NodeNameType> filteredFamilies = this.TEACoreContext.CachedDatabaseAll.DatabaseMetadata.NodeNameTypes.Where(f => nodeFamilies.Contains(f.Family));

                Dictionary<Pair<ushort, ushort>, NodeNameTexts> typeCaptions = new Dictionary<Pair<ushort, ushort>, NodeNameTexts>();
                foreach (Pair<UInt16, UInt16> pair in nodeFamilyAndTypes)
                {
                    // Repeated family/type pairs in the input are looked up only once.
                    if (!typeCaptions.ContainsKey(pair))
                    {
                        // If more than one NodeNameType has this family and value, SingleOrDefault
                        // throws InvalidOperationException. If none matches, the pair is left out
                        // of the result.
                        NodeNameType nnt = filteredFamilies.SingleOrDefault(a => a.Family == pair.first && a.Value == pair.second);
                        if (nnt != null)
                        {
                            // The caption holds the default text and caption id only. Translation
                            // is left to the caller.
                            typeCaptions.Add(pair, new NodeNameTexts(new TextPropertyValue(nnt.DefaultCaption, nnt.CaptionId), nnt.Description));
                        }
                    }
                }

                return typeCaptions;
            }
        }

        private Dictionary<UInt16, NodeNameTexts> GetPositionTextProperties(List<UInt16> nodePositions)
        {
            using (TeaCoreContext.PatchLocker.WaitUntilOkayToRead(this._teacoreContextKey))
            {
                return cacheContext.GetPositionTextProperties(nodePositions);
            }
        }

        public IDictionary<String, TextPropertyValue> GetFailureComponentCaptions(IEnumerable<String> doids, Boolean translatedTexts)
        {
            using (TeaCoreContext.PatchLocker.WaitUntilOkayToRead(this._teacoreContextKey))
            {
                // Diagnostic object ids with no failure component are absent from the result. Two
                // failure components with the same DiagnosticObjectId make ToDictionary throw.
                var result = this.TEACoreContext.CachedDatabaseAll.DatabaseMetadata.FailureComponents.Where(f => doids.Contains(f.DiagnosticObjectId)).Select(f => new
                {
                    DiagnosticObjectId = f.DiagnosticObjectId,
                    DefaultCaption = f.DefaultCaption,
                    CaptionId = f.CaptionId
                }).ToDictionary(n => n.DiagnosticObjectId, n => new TextPropertyValue(n.DefaultCaption, n.CaptionId));

                // When translatedTexts is false, each value keeps its default caption.
                if (translatedTexts)
                {
                    FillWithTranslatedCaptions(result.Values);
                }
                return result;
            }
        }

        public NodeNameCaptions GetCaptions(NodeName nodeName)
        {
            using (TeaCoreContext.PatchLocker.WaitUntilOkayToRead(this._teacoreContextKey))
            {
                // The batch overload returns one entry exactly when family and type were found,
                // and otherwise an empty dictionary, which leads to the null return.
                var captionForNodeName = GetCaptions(new List<NodeName>() { nodeName });

                if (captionForNodeName.Count == 1)
                {
                    var singleCaption = captionForNodeName.Single();
                    return singleCaption.Value;
                }

                return null;
            }
        }

        public IList<IParameterBinding> GetParameterBindings(FilterExpression<IParameterFilter> filter, INode node, ParameterAccessType preferredReadAccess)
        {
            using (TeaCoreContext.PatchLocker.WaitUntilOkayToRead(this._teacoreContextKey))
            {
                // The single node is wrapped in a new Vehicle so the vehicle overload does the
                // work.
                IVehicle vehicle = new Vehicle();
                vehicle.Nodes.Add(node);
                return this.GetParameterBindings(filter, vehicle, preferredReadAccess);
            }
        }

        public IList<IParameterBinding> GetParameterBindings(FilterExpression<IParameterFilter> filter, IVehicle vehicle, ParameterAccessType preferredReadAccess)
        {
            using (TeaCoreContext.PatchLocker.WaitUntilOkayToRead(this._teacoreContextKey))
            {
                foreach (var n in vehicle.Nodes)
                {
                    // The MSW id of each node is looked up through cacheContext before the
                    // bindings query runs.
                    cacheContext.LookupMswId(n);
                }
                // CreateBindingResults turns the raw bindings into the result list and is given
                // preferredReadAccess.
                return DataTransformation.CreateBindingResults(cacheContext.GetParameterBindings(filter, vehicle), preferredReadAccess);
            }
        }

        public IList<IParameterPresentation> GetParameterPresentations(FilterExpression<IParameterFilter> filter, IVehicle vehicle)
        {
            using (TeaCoreContext.PatchLocker.WaitUntilOkayToRead(this._teacoreContextKey))
            {
                // A null filter fails this check, which takes place after the read lock has been
                // acquired.
                Check.NotNull.Require(Tea2PlusData.log, filter, "filter");

                List<Parameter> parameterPresentations = cacheContext.GetParameterPresentations(filter, vehicle);
                List<TextPropertyValue> captions = new List<TextPropertyValue>();
                // The list built at the line before is replaced by the out argument, which carries
                // the captions of the new presentations. Those captions are translated in place
                // afterwards.
                List<IParameterPresentation> result = DataTransformation.CreateParameterPresentation(parameterPresentations, out captions);
                FillWithTranslatedCaptions(captions);
                return result;
            }
        }

        public IList<IParameterDidInfo> GetDidInfo(IParameterFilter filter, IVehicle vehicle)
        {
            using (TeaCoreContext.PatchLocker.WaitUntilOkayToRead(this._teacoreContextKey))
            {
                // Only the first node of the vehicle is used. A null vehicle or one with no nodes
                // ends in a logged ParameterDataSourceException.
                INode node = vehicle == null ? null : vehicle.Nodes.FirstOrDefault();

                if (node == null)
                    throw Tea2PlusData.log.Error(new ParameterDataSourceException(this, ParameterOperation.GetDidInfo, "Vehicle contains no nodes"));

                // This uses the class's own LookupMswId with the part number. An unknown MSW gives
                // id 0 and an empty list.
                Int32 mswId = LookupMswId(node.MswPartnumber);
                if (mswId == 0)
                {
                    return new List<IParameterDidInfo>();
                }

                // Only parameter links that have a data identifier are kept. If such a link has a
                // null DidDataSize, reading .Value throws InvalidOperationException.
                var result = this.TEACoreContext.CachedDatabaseAll.GetMswById(mswId).MswToParameters.Where(mswParam => mswParam.DataIdentifier.HasValue && mswParam.MainSoftwarePartNumberFk == mswId)
                    .Select(mswParam => new ParameterDidInfo(mswParam.Parameter.ParameterCode, mswParam.DataIdentifier.Value, mswParam.DidDataSize.Value)).ToList();

                return DataTransformation.CreateParameterDidInfo(result);
            }
        }

        public Dictionary<Byte, Communication.Iso14229.ApplicationLayer.Dtc> GetFailureComponentDictionary(DoidFilter doidFilter, List<Tea2PlusNode> nodes)
        {
            using (TeaCoreContext.PatchLocker.WaitUntilOkayToRead(this._teacoreContextKey))
            {
                // A null Doid means no DTC is asked for. The call then only pre-caches the nodes'
                // MSWs, unless PreventOnline is set, and returns null in both cases.
                if (doidFilter.Doid == null)
                {
                    if (!cacheContext.PreventOnline)
                    {
                        cacheContext.PreCacheMswsFromTeaCore(nodes);
                    }

                    return null;
                }
                // Node ids are keyed by MSW part number, so two nodes with the same part number
                // make ToDictionary throw.
                Dictionary<String, Tea2PlusNodeId> msws = nodes.ToDictionary(k => k.MswPartnumber, v => v.Id);
                List<MswToFailureComponent> fcsForMsws = new List<MswToFailureComponent>();

                foreach (var msw in msws)
                {
                    // Part numbers that resolve to id 0 add no failure components.
                    int mswId = cacheContext.LookupMswId(msw.Key);

                    if (mswId != 0)
                    {
                        MainSoftware mainSoftware = this.TEACoreContext.CachedDatabaseAll.GetMswById(mswId);
                        fcsForMsws.AddRange(mainSoftware.MswToFailureComponents);
                    }
                }

                // Each entry maps a node's physical address to a DTC built as the failure
                // component identifier shifted left 8 bits plus the failure type byte. For
                // example, identifier 0x1234 with type byte 0x11 gives 0x123411. Two matches that
                // share the same address key make ToDictionary throw.
                return fcsForMsws.Where(m => m.DiagnosticObjectIdFk == doidFilter.Doid && msws.Keys.Contains(m.MainSoftware.PartNumber.Value))
                     .Select(m => new
                     {
                         PhysicalAddress = msws[m.MainSoftware.PartNumber.Value].PhysicalAddress,
                         FailureComponentIdentifier = m.FailureComponentIdentifier
                     })
                     .ToDictionary(k => (Byte)k.PhysicalAddress, v => new Communication.Iso14229.ApplicationLayer.Dtc(((UInt32)v.FailureComponentIdentifier << 8) + doidFilter.FailureTypeByte));
            }
        }

        public IDictionary<UInt16, FailureComponentData> GetComponents(String msw, NodeName nodeName, IEnumerable<UInt16> failureComponentIdentifiers, Boolean translatedTexts)
        {
            using (TeaCoreContext.PatchLocker.WaitUntilOkayToRead(this._teacoreContextKey))
            {
                // cacheContext returns the component rows for this MSW, node family and set of
                // identifiers.
                List<QueryResultComponentData> components = cacheContext.GetComponents(msw, nodeName.NodeFamily, failureComponentIdentifiers);

                // Captions are keyed by diagnostic object id, so two components with the same id
                // make ToDictionary throw.
                var texts = components.Select(c => new FailureComponentTextProperty(c.FailureComponent.DiagnosticObjectId, new TextPropertyValue(c.FailureComponent.DefaultCaption, c.FailureComponent.CaptionId))).ToDictionary(k => k.DiagnosticObjectId, v => v.TextProperty);

                if (translatedTexts)
                    FillWithTranslatedCaptions(texts.Values);


                Dictionary<UInt16, FailureComponentData> result = new Dictionary<UInt16, FailureComponentData>();
                // Identifiers with no matching component are left out. Two components with one
                // identifier make SingleOrDefault throw, and a repeated identifier in the input
                // makes Add throw.
                foreach (ushort id in failureComponentIdentifiers)
                {
                    QueryResultComponentData fcData = components.SingleOrDefault(c => c.FailureComponentIdentifier == id);
                    if (fcData != null)
                    {
                        FailureComponent fc = fcData.FailureComponent;
                        // The caption is shared through the DOID key, so components with equal
                        // DOIDs would get the same TextPropertyValue.
                        result.Add(id, new FailureComponentData(fc.DiagnosticObjectId, id, texts[fc.DiagnosticObjectId]));
                    }
                }

                return result;
            }
        }

        public List<FailureComponentData> GetComponents(String msw, NodeName nodeName, Boolean translatedTexts)
        {
            using (TeaCoreContext.PatchLocker.WaitUntilOkayToRead(this._teacoreContextKey))
            {
                // Of the node name, only its family affects the result.
                return this.GetComponents(msw, nodeName.NodeFamily, translatedTexts);
            }
        }

        public List<FailureComponentData> GetComponents(String msw, UInt16 nodeFamily, Boolean translatedTexts)
        {
            using (TeaCoreContext.PatchLocker.WaitUntilOkayToRead(this._teacoreContextKey))
            {
                var faults = new List<FailureComponentData>();
                // An MSW that cannot be resolved gives an empty list rather than an error.
                int mswId = cacheContext.LookupMswId(msw);
                if (mswId == 0)
                {
                    return faults;
                }

                // Links are kept only when their MSW part number equals msw and their node family
                // equals nodeFamily.
                faults = this.TEACoreContext.CachedDatabaseAll.GetMswById(mswId).MswToFailureComponents.Where(m => m.MainSoftware.PartNumber.Value == msw && m.NodeFamily == nodeFamily)
                .Select(m => new FailureComponentData(m.FailureComponent.DiagnosticObjectId, m.FailureComponentIdentifier, new TextPropertyValue(m.FailureComponent.DefaultCaption, m.FailureComponent.CaptionId))).ToList();

                if (translatedTexts)
                {
                    // The list is returned without being rebuilt, so translation has to update
                    // these caption objects in place.
                    var faultTranslations = faults.Select(r => r.caption);
                    FillWithTranslatedCaptions(faultTranslations);
                }

                return faults;
            }
        }

        public String GetComponentsXml(String msw, UInt16 nodeFamily)
        {
            using (TeaCoreContext.PatchLocker.WaitUntilOkayToRead(this._teacoreContextKey))
            {
                // Untranslated texts are enough here because the XML holds only the diagnostic
                // object id and the identifier.
                List<FailureComponentData> components = this.GetComponents(msw, nodeFamily, false);


                // The root element holds one FailureComponent element per component. Each has the
                // diagnostic object id as an attribute and the identifier as a child element, with
                // names taken from the Fail constants.
                XElement fail = new XElement(Fail.Elem.FailureComponents);
                foreach (FailureComponentData r in components)
                {
                    fail.Add(new XElement(Fail.Elem.FailureComponent,
                              new XAttribute(Fail.Attr.diagnosticObjectId, r.Doid),
                              new XElement(Fail.Elem.FailureComponentIdentifier, r.FailureComponentIdentifier)));
                }

                XDocument xDis = new XDocument(fail);
                // StringWriter reports UTF-16, so the saved XML declaration names utf-16 as its
                // encoding.
                StringWriter sw = new StringWriter();
                xDis.Save(sw);
                return sw.ToString();
            }
        }
    }
}
