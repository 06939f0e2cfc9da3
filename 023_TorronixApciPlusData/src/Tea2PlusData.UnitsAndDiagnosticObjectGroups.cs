using System;
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Data.Cache;
using Torronix.ApciPlus.Logging;
using static Torronix.ApciPlus.Data.TEACoreContext;
using Torronix.ApciPlus.Contracts.Data;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;
using Torronix.ApciPlus.Data.Entities;
using MeasurementSystem = Torronix.ApciPlus.Data.Entities.MeasurementSystem;
using PhysicalDimension = Torronix.ApciPlus.Data.Entities.PhysicalDimension;
using Unit = Torronix.ApciPlus.Data.Entities.Unit;
using RelationsResult = Torronix.ApciPlus.Tea2.RelationsResult;

namespace Torronix.ApciPlus.Data
{
    public partial class Tea2PlusData
    {
        #region IUnitDataSource Members

        /// <summary>
        /// Gets a list of <see cref="Unit"/> instances which represents.
        /// all the units in the database, which match the current SI-unit.
        /// </summary>
        /// <param name="globalId">The global id of the unit.</param>
        /// <returns>
        /// Rerturns a list of <see cref="Unit"/> instances.
        /// </returns>
        public System.Collections.Generic.List<Torronix.ApciPlus.Architecture.ValueRecord.Unit> GetUnitsFromPhysicalDimension(string globalId)
        {
            using (PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                Check.NotNull.Require(log, globalId, "globalId");
                // An unknown dimension id falls back to an empty dimension entity, so the units
                // still get a dimension carrying the requested id, but with a caption built from
                // that empty entity.
                var physicalDimensionEntity = TEACoreContext.CachedDatabaseAll.DatabaseMetadata.PhysicalDimensions.SingleOrDefault(p => p.GlobalId.Equals(globalId)) ?? new PhysicalDimension();
                var physicalDimension = new Torronix.ApciPlus.Architecture.ValueRecord.PhysicalDimension(globalId, GetCaption(physicalDimensionEntity.CaptionId, physicalDimensionEntity.DefaultCaption));
                // Units are matched on the dimension id as passed in, so an unknown id simply
                // yields an empty list rather than an error.
                return TEACoreContext.CachedDatabaseAll.DatabaseMetadata.Units
                    .Where(p => p.PhysicalDimensionFk == globalId).ToList()
                    .Select(u => new Torronix.ApciPlus.Architecture.ValueRecord.Unit(u.GlobalId, GetCaption(u.CaptionId, u.DefaultCaption),
                        physicalDimension, u.FactorSIToUnit, u.OffsetSiToUnit,
                        u.DeltaNumberOfDecimals, u.InvertCalculationSIToUnit)).ToList();
            }
        }

        /// <summary>
        /// Gets a list of <see cref="Architecture.ValueRecord.MeasurementSystem"/> instances.
        /// </summary>
        /// <returns>Returns a list of measurment systems.</returns>
        public System.Collections.Generic.List<Torronix.ApciPlus.Architecture.ValueRecord.MeasurementSystem> GetMeasurementSystems()
        {
            using (PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                // The enum, unit and formula caches are verified before the cache context is read,
                // so the lists below come from a prepared cache.
                VerifyAllEnumsUnitsAndFormulas();

                List<MeasurementSystem> measurementSystems = this.cacheContext.GetMeasurementSystems();

                List<Architecture.ValueRecord.MeasurementSystem> architectureMeasurmentSystems = new List<Architecture.ValueRecord.MeasurementSystem>();
                foreach (MeasurementSystem measurementSystem in measurementSystems)
                {
                    TextPropertyValue measurementSystemCaption = cacheContext.GetCachedText(measurementSystem.CaptionId, measurementSystem.DefaultCaption);
                    // Every measurement system is built with the same two fixed flags, not values
                    // read from the database.
                    architectureMeasurmentSystems.Add(new Architecture.ValueRecord.MeasurementSystem(measurementSystem.GlobalId, measurementSystemCaption, false, true));
                }

                return architectureMeasurmentSystems;
            }
        }

        /// <summary>
        /// Gets a list of <see cref="Architecture.ValueRecord.Unit"/> instances given a specificalternative measurment system for a specific DiagnosticObjectGroup, where there is alternative units defined..
        /// </summary>
        /// <param name="globalId">GlobalId of the DiagnosticObjectGroup</param>
        /// <param name="measurmentSystemGlobalId">GlobalId of the measurment system to get the values for.</param>
        /// <returns>Returns a list of Units.</returns>
        public System.Collections.Generic.List<Architecture.ValueRecord.Unit> GetAlternativeUnitsByMeasurementSystem(string globalId, string measurmentSystemGlobalId)
        {
            using (PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                VerifyAllEnumsUnitsAndFormulas();

                List<Unit> units = cacheContext.GetAlternativeUnitsByMeasurementSystem(globalId, measurmentSystemGlobalId);

                List<Architecture.ValueRecord.Unit> architectureUnits = new List<Architecture.ValueRecord.Unit>();
                foreach (Unit unit in units)
                {
                    // Each unit gets its own dimension object built from the unit's linked
                    // dimension entity, so dimensions are not shared between units.
                    Architecture.ValueRecord.PhysicalDimension pd = new Architecture.ValueRecord.PhysicalDimension(unit.PhysicalDimensionFk, cacheContext.GetCachedText(unit.PhysicalDimension.CaptionId, unit.PhysicalDimension.DefaultCaption));
                    Architecture.ValueRecord.Unit u = new Architecture.ValueRecord.Unit(unit.GlobalId, cacheContext.GetCachedText(unit.CaptionId, unit.DefaultCaption), pd, unit.FactorSIToUnit, unit.OffsetSiToUnit, unit.DeltaNumberOfDecimals, unit.InvertCalculationSIToUnit);
                    architectureUnits.Add(u);
                }

                return architectureUnits;
            }
        }

        /// <summary>
        /// Gets the text property value of a specified locale for a dimension.
        /// </summary>
        /// <param name="captionId">Caption ID.</param>
        /// <param name="defaultCaption">The default caption.</param>
        /// <returns>Returns the caption of the specified dimension.</returns>
        private TextPropertyValue GetCaption(uint captionId, string defaultCaption)
        {
            // The read lock is taken again here although every caller already holds it; the wait
            // is nested inside the outer one rather than replacing it.
            using (PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                // The default caption is set first and then overwritten by the translation fill
                // when a translation exists, so the default remains when none does.
                TextPropertyValue caption = new TextPropertyValue(defaultCaption, captionId);
                FillWithTranslatedCaptions(new List<TextPropertyValue> { caption });
                return caption;
            }
        }

        /// <summary>
        /// Gets the Unit with the specified globalId. If no unit with that globalId is found, null will be returned
        /// </summary>
        /// <param name="globalId">The global id of the Unit.</param>
        /// <returns><see cref="Unit"/> instance with the specified global id.</returns>
        public Architecture.ValueRecord.Unit GetUnit(string globalId)
        {
            using (PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                VerifyAllEnumsUnitsAndFormulas();
                // SingleOrDefault returns null when no unit matches but throws if the cache holds
                // two units with the same global id.
                return this.cacheContext.AllUnits.Where(u => u.Value.GlobalId.Equals(globalId)).Select(u => new Architecture.ValueRecord.Unit(
                    globalId,
                    this.cacheContext.GetCachedText(u.Value.CaptionId, u.Value.DefaultCaption),
                    new Architecture.ValueRecord.PhysicalDimension(u.Value.PhysicalDimension.GlobalId, this.cacheContext.GetCachedText(u.Value.PhysicalDimension.CaptionId, u.Value.PhysicalDimension.DefaultCaption)),
                    u.Value.FactorSIToUnit,
                    u.Value.OffsetSiToUnit,
                    u.Value.DeltaNumberOfDecimals,
                    u.Value.InvertCalculationSIToUnit)).SingleOrDefault();
            }
        }

        /// <summary>
        /// Gets a list of all Unit instances.
        /// </summary>
        /// <returns>Returns a list of Unit instances.</returns>
        public System.Collections.Generic.List<Torronix.ApciPlus.Architecture.ValueRecord.Unit> GetAllUnits()
        {
            using (PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                VerifyAllEnumsUnitsAndFormulas();
                return this.cacheContext.AllUnits.Select(u => new Architecture.ValueRecord.Unit(
                    u.Value.GlobalId,
                    this.cacheContext.GetCachedText(u.Value.CaptionId, u.Value.DefaultCaption),
                    new Architecture.ValueRecord.PhysicalDimension(u.Value.PhysicalDimension.GlobalId, this.cacheContext.GetCachedText(u.Value.PhysicalDimension.CaptionId, u.Value.PhysicalDimension.DefaultCaption)),
                    u.Value.FactorSIToUnit,
                    u.Value.OffsetSiToUnit,
                    u.Value.DeltaNumberOfDecimals,
                    u.Value.InvertCalculationSIToUnit)).ToList();
            }
        }

        /// <summary>
        /// Gets the physicalDimension by global id.
        /// </summary>
        /// <param name="glogbalId">The global id.</param>
        /// <returns>Returns the instance of <see cref="PhysicalDimension"/> with the specified global id.</returns>
        public Architecture.ValueRecord.PhysicalDimension GetPhysicalDimension(string glogbalId)
        {
            using (PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                Check.NotNull.Require(log, glogbalId, "glogbalId");
                // Returns null for an unknown id; two dimensions sharing one id make
                // SingleOrDefault throw.
                return this.TEACoreContext.CachedDatabaseAll.DatabaseMetadata.PhysicalDimensions.Where(pd => pd.GlobalId.Equals(glogbalId)).Select(s => new Architecture.ValueRecord.PhysicalDimension(glogbalId, this.GetCaption(s.CaptionId, s.DefaultCaption))).SingleOrDefault();
            }
        }
        #endregion

        #region IRelationSource Members

        /// <summary>
        /// Gets the relations for the specified filter and vehicle.
        /// </summary>
        /// <param name="filter">The filter expression.</param>
        /// <param name="vehicle">The vehicle.</param>
        /// <returns>Returns the relations for the specified filter and vehicle.</returns>
        public Torronix.ApciPlus.Architecture.ValueRecord.IRelationsResult GetRelations(FilterExpression<IParameterFilter> filter, IVehicle vehicle)
        {
            using (PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                List<Relation> relations = new List<Relation>();
                List<QueryResultRelations> resultQuery = this.cacheContext.GetRelations(filter, vehicle);
                // The requested codes are taken from every query row, including rows whose
                // relation is dropped below for having a null side, so a parameter without
                // relations still counts as requested.
                string[] requested = resultQuery.Select(p => p.ParameterCode).Distinct().ToArray();

                AddUniqueNonNullRelations(relations, resultQuery);


                List<String> dependentParameters = requested.ToList();
                List<String> related = GetRelated(dependentParameters, relations);

                // The related list holds codes that appear in a relation but were not requested;
                // for example requested A with relations A-B and B-C gives related B and C.
                return new RelationsResult(dependentParameters, related, relations);
            }
        }

        /// <summary>
        /// Adds the unique non null relations.
        /// </summary>
        /// <param name="relations">The relations as out.</param>
        /// <param name="resultQuery">The result query.</param>
        private static void AddUniqueNonNullRelations(List<Relation> relations, IEnumerable<QueryResultRelations> resultQuery)
        {
            // Rows missing either side are skipped, and duplicates are removed by Relation
            // equality, so each Greater/Less pair appears only once no matter how many query rows
            // repeat it.
            foreach (QueryResultRelations relation2 in resultQuery)
            {
                if (relation2.Less != null && relation2.Greater != null)
                {
                    // The constructor takes Greater first and Less second, the reverse of the
                    // row's property order; swapping them would invert the relation.
                    Relation relation = new Relation(relation2.Greater, relation2.Less);
                    if (!relations.Contains(relation))
                    {
                        relations.Add(relation);
                    }
                } 
            }
        }

        /// <summary>
        /// Gets all related parameters that are not requested.
        /// </summary>
        /// <param name="requested">The list of requested parameters.</param>
        /// <param name="relations">The list of relations.</param>
        /// <returns>Returns the related parameter codes that are not requested.</returns>
        private List<string> GetRelated(IList<string> requested, IList<Relation> relations)
        {
            using (PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                // A null relation list gives null rather than an empty list, so callers must tell
                // the two apart.
                if (relations == null)
                {
                    return null;
                }

                return relations.Select(r => r.Less)
                    .Concat(relations.Select(r => r.Greater))
                    .Distinct()
                    .Where(c => !requested.Contains(c))
                    .ToList();
            }
        }

        #endregion

        #region IHardwareInformationSource Members

        /// <summary>
        /// Get the info for the hardware with the specified part number
        /// </summary>
        /// <param name="partnumber">The partnumber.</param>
        /// <returns>Returns the hardware info.</returns>
        public Torronix.ApciPlus.Tea2Plus.HardwareInformation GetHardwareOrPblInformation(string partnumber)
        {
            using (PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                if(string.IsNullOrEmpty(partnumber))
                {
                    return null;
                }

                // SingleOrDefault throws if two hardware rows share the part number; an empty or
                // null part number returns null before the lookup.
                Hardware hardware = this.TEACoreContext.CachedDatabaseAll.DatabaseMetadata.Hardwares.SingleOrDefault(p=> p.PartNumberValue == partnumber);
                if(hardware == null)
                {
                    return null;
                }

                return new Torronix.ApciPlus.Tea2Plus.HardwareInformation(hardware.MaximumHardResetTime, hardware.MaximumKeyOffOnResetTime, hardware.DoipEnabled);
            }
        }
        #endregion

        #region general hardware and software information Members

        /// <summary>
        /// Gets the assembly that the specified hardware part number belongs to.
        /// </summary>
        /// <param name="hardwarePartnumber">The hardware part number.</param>
        /// <returns>The assembly with its two hardware part numbers, or null if none is found.</returns>
        public Torronix.ApciPlus.Tea2Plus.Entities.Assembly GetAssembly(string hardwarePartnumber)
        {
            using (PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                var ctx = GetTEACoreContext();
                // FirstOrDefault is used here because a hardware part number may appear in several
                // assembly rows; the first match decides which assembly is looked up.
                var assemblyRow = ctx.CachedDatabaseAll.DatabaseMetadata.Assemblys.FirstOrDefault(p => p.HwPartnumber == hardwarePartnumber);
                if (assemblyRow == null)
                {
                    return null;
                }

                // An assembly is accepted only when exactly two rows share its assembly part
                // number; one row, or three or more, yields null rather than a partial or
                // truncated pair.
                var assemblyPartNumber = assemblyRow.AssemblyPartnumber;
                var assemblyRows = ctx.CachedDatabaseAll.DatabaseMetadata.Assemblys.Where(p => p.AssemblyPartnumber == assemblyPartNumber).ToList();
                if (assemblyRows.Count != 2)
                {
                    return null;
                }

                // The order of the two part numbers follows the order of the rows in the cached
                // table, not the part number that was passed in, so the requested part may come
                // second.
                return new Torronix.ApciPlus.Tea2Plus.Entities.Assembly(assemblyPartNumber, new List<string>
                    {
                        assemblyRows[0].HwPartnumber,
                        assemblyRows[1].HwPartnumber
                     }
                 );
            }
        }
        #endregion

        #region ISoftwareInformationSource Members

        /// <summary>
        /// Get the info for the software with the specified softwarePartnumber
        /// </summary>
        /// <param name="softwarePartnumber">Software partnumber.</param>
        /// <returns>Returns the software info.</returns>
        public Torronix.ApciPlus.Tea2Plus.SoftwareInformation GetSoftwareInformation(string softwarePartnumber)
        {
            using (PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                if(softwarePartnumber == null)
                {
                    return null;
                }

                Torronix.ApciPlus.Tea2Plus.SoftwareInformation returnValue;
                // Results are memoised per software part number; the cached entry is wrapped in a
                // new instance so each caller gets its own object instead of the shared cached
                // one.
                if(cacheContext.SoftwareInfo.TryGetValue(softwarePartnumber, out returnValue))
                {
                    return new Torronix.ApciPlus.Tea2Plus.SoftwareInformation(returnValue);
                }

                // Only reached on a cache miss; a part number with no main software returns null
                // and is not cached, so it is looked up again on every call.
                int mswId = LookupMswId(softwarePartnumber);

                MainSoftware mainSoftware = this.GetTEACoreContext().CachedDatabaseAll.DatabaseMsw.MainSoftwareDict.Values.SingleOrDefault(p => p.PartNumberFk == mswId);
                if(mainSoftware == null)
                {
                    return null;
                }

                Torronix.ApciPlus.Tea2Plus.SoftwareInformation softwareInformation = new Torronix.ApciPlus.Tea2Plus.SoftwareInformation(mainSoftware.VapVersion);
                // The cache is a concurrent dictionary, and a part number stored by another caller
                // in the meantime is simply overwritten.
                cacheContext.SoftwareInfo[softwarePartnumber] = softwareInformation;

                return softwareInformation;

            }
        }
        #endregion

        #region IDiagnosticObjectGroupDataSource Members

        /// <summary>
        /// Gets the DiagnosticObjectGroups.
        /// </summary>
        /// <returns>
        /// A collection of <see cref="Tea2Plus.DiagnosticObjectGroup"/> instances.
        /// </returns>
        public Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupCollection GetDiagnosticObjectGroups()
        {
            using (PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                List<DiagnosticObjectGroup> dobList = this.TEACoreContext.CachedDatabaseAll.DatabaseMetadata.DiagnosticObjectGroups.ToList();
                List<Tea2Plus.DiagnosticObjectGroup> dobGroupList = new List<Tea2Plus.DiagnosticObjectGroup>();
                // Captions for all groups are fetched in one batch by distinct caption id instead
                // of one lookup per group; groups without a translated text keep their default
                // caption.
                IDictionary<uint, String> captions = GetCaptions(dobList.Select(d => d.CaptionId).Distinct().ToList());

                foreach (DiagnosticObjectGroup dogEntity in dobList)
                {
                    TextPropertyValue caption = new TextPropertyValue(dogEntity.DefaultCaption, dogEntity.CaptionId);

                    String text;
                    if (captions.TryGetValue(dogEntity.CaptionId, out text))
                    {
                        caption.TranslatedValue = text;
                    }

                    dobGroupList.Add(new Tea2Plus.DiagnosticObjectGroup(dogEntity.Id, dogEntity.Type, caption));
                }
                return new Tea2Plus.DiagnosticObjectGroupCollection(dobGroupList);
            }
        }

        /// <summary>
        /// Gets the diagnostic object groups.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns>Returns the diagnostic object groups for the specified parameters.</returns>
        public Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupCollection GetDiagnosticObjectGroups(IList<IParameter> parameters)
        {
            using (PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                List<Tea2Plus.DiagnosticObjectGroup> dogsResult = new List<Tea2Plus.DiagnosticObjectGroup>();
                foreach (var parameter in parameters)
                {
                    // Parameters of other kinds are skipped silently, so a list with none of this
                    // kind yields an empty collection.
                    if (parameter is IDataTea2PlusParameter)
                    {
                        dogsResult.AddRange(GetDiagnosticObjectGroups(parameter.Id.Code));
                    }
                }

                // One group can be reached from several parameters, so Distinct removes repeats;
                // this depends on the group type's equality.
                return new Tea2Plus.DiagnosticObjectGroupCollection(dogsResult.Distinct());
            }
        }

        /// <summary>
        /// Gets the diagnostic object groups for the specified MSWs.
        /// </summary>
        /// <param name="MSWs">The MSWs.</param>
        /// <returns>Returns a list of diagnostic object group for the specified MSWs</returns>
        public Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupCollection GetDiagnosticObjectGroups(IList<string> MSWs)
        {
            using (PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                List<Tea2Plus.DiagnosticObjectGroup> dogsResult = new List<Tea2Plus.DiagnosticObjectGroup>();
                foreach (var msw in MSWs)
                {
                    int mswId = cacheContext.LookupMswId(msw);
                    // Each MSW name is resolved to an id and then to its parameters; an unknown
                    // parameter code makes the dictionary indexer throw instead of being skipped.
                    foreach (var mswParameter in this.TEACoreContext.CachedDatabaseAll.GetMswById(mswId).MswToParameters)
                    {
                        Parameter dataParameter = this.TEACoreContext.CachedDatabaseAll.DatabaseMetadata.ParameterDict[mswParameter.ParameterCodeFk];
                        dogsResult.AddRange(GetDiagnosticObjectGroups(dataParameter.ParameterCode));
                    }
                }

                return new Tea2Plus.DiagnosticObjectGroupCollection(dogsResult.Distinct());
            }
        }


        /// <summary>
        /// Gets the diagnostic object groups.
        /// </summary>
        /// <param name="parameterCode">The parameter code.</param>
        /// <returns>Returns the diagnostic object groups.</returns>
        public Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupCollection GetDiagnosticObjectGroups(string parameterCode)
        {
            using (PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                // The public overload always asks for translated captions.
                return GetDiagnosticObjectGroups(parameterCode, true);
            }
        }

        private Dictionary<string, Tea2Plus.DiagnosticObjectGroupCollection> GetDiagnosticObjectGroups(IEnumerable<Parameter> parameters, FilterExpression<IParameterFilter> filter, bool getTranslatedCaptions, IVehicle vehicle)
        {
            using (PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                var queryResult = this.cacheContext.GetDiagnosticObjectGroups(filter, vehicle);
                return DataTransformation.CreateDiagnosticObjectGroups(queryResult, parameters.ToList(), getTranslatedCaptions);
            }
        }


        /// <summary>
        /// Gets the diagnostic object groups.
        /// </summary>
        /// <param name="parameterCode">The parameter code.</param>
        /// <param name="getTranslatedCaptions">if set to <c>true</c> [get translated captions].</param>
        /// <returns>Returns the diagnostic object groups.</returns>
        internal Torronix.ApciPlus.Tea2Plus.DiagnosticObjectGroupCollection GetDiagnosticObjectGroups(string parameterCode, bool getTranslatedCaptions)
        {
            using (PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                // The indexer throws KeyNotFoundException for an unknown parameter code rather
                // than returning an empty collection.
                Parameter param = this.TEACoreContext.CachedDatabaseAll.DatabaseMetadata.ParameterDict[parameterCode];

                List<DiagnosticObjectGroup> dogList = new List<DiagnosticObjectGroup>();

                foreach (var dogId in param.DiagnosticObjectGroupIds)
                {
                    DiagnosticObjectGroup dog = this.TEACoreContext.CachedDatabaseAll.DatabaseMetadata.DiagnosticObjectGroups.SingleOrDefault(x => x.Id == dogId);
                    // Group ids with no matching group row are ignored, so the result may be
                    // shorter than the parameter's id list.
                    if (dog != null)
                    {
                        dogList.Add(dog);
                    }
                }

                List<Tea2Plus.DiagnosticObjectGroup> dobGroupList = new List<Tea2Plus.DiagnosticObjectGroup>();

                foreach (DiagnosticObjectGroup dogEntity in dogList)
                {
                    TextPropertyValue caption = null;
                    // Without translation the caption carries only the default text, which avoids
                    // a translation lookup per group.
                    if (getTranslatedCaptions)
                    {
                        caption = this.GetCaption(dogEntity.CaptionId, dogEntity.DefaultCaption);
                    }
                    else
                    {
                        caption = new TextPropertyValue(dogEntity.DefaultCaption, dogEntity.CaptionId);
                    }


                    dobGroupList.Add(new Tea2Plus.DiagnosticObjectGroup(dogEntity.Id, dogEntity.Type, caption));
                }
                return new Tea2Plus.DiagnosticObjectGroupCollection(dobGroupList);
            }
        }


        /// <summary>
        /// Gets the diagnostic object for specified type (diagnosticObjectGroupType attribute).
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>Returns a list of <see cref="Tea2Plus.DiagnosticObjectGroup"/>.</returns>
        public Tea2Plus.DiagnosticObjectGroupCollection GetDiagnosticObjectGroupsByType(string type)
        {
            using (PatchLocker.WaitUntilOkayToRead(_teacoreContextKey))
            {
                // The type is compared exactly, with case significant; an unmatched type yields an
                // empty collection.
                List<DiagnosticObjectGroup> dogs = this.TEACoreContext.CachedDatabaseAll.DatabaseMetadata.DiagnosticObjectGroups.Where(x => x.Type == type).ToList();
                List<Tea2Plus.DiagnosticObjectGroup> dobGroupList = new List<Tea2Plus.DiagnosticObjectGroup>();

                foreach (DiagnosticObjectGroup dogEntity in dogs)
                {
                    TextPropertyValue caption = this.GetCaption(dogEntity.CaptionId, dogEntity.DefaultCaption);
                    dobGroupList.Add(new Tea2Plus.DiagnosticObjectGroup(dogEntity.Id, dogEntity.Type, caption));
                }
                return new Tea2Plus.DiagnosticObjectGroupCollection(dobGroupList);
            }
        }


        #endregion

    }
}
