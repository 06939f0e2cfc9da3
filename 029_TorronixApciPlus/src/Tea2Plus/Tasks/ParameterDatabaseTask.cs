/*
 * Defines parameter-database queries that run as timed data-source tasks and fill a dictionary
 * keyed by parameter code. Two of them fetch parameter metadata through the data source's metadata
 * source, using a filter from a delegate invoked at query time. One keeps the whole metadata and
 * the other keeps only its diagnostic object groups. The third fetches DID information with a
 * filter object and then adds three fixed entries the source did not return. Source failures are
 * wrapped in DataSourceQueryException and logged, and Execute in the base task records them
 * instead of propagating them.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
   #region ParameterDatabaseTask
   abstract class ParameterDatabaseTask<T>
      : DataSourceDictionaryTask<T>
   {
      protected IParameterDataSource dataSource; 
      /// <summary>
      /// A delegate rather than a filter, so the filter is built only when it is invoked. A
      /// delegate that returns null shows as "null" in the measurement name.
      /// </summary>
      internal Func<FilterExpression<IParameterFilter>> parameterFilter;
      protected ParameterDatabaseTask(int priority)
         : base(priority)
      { }
      protected override string MeasurementAdditional
      {
         get
         {
            // Invokes the delegate up to twice, once to test for null and once to get the type
            // name.
            return string.Format("Filter: {0}",
               (parameterFilter != null && parameterFilter() != null ?
                  parameterFilter().GetType().Name : "null"));
         }
      }
   }
   #endregion

   #region ParameterDefinitionTask
   class ParameterDefinitionTask
      : ParameterDatabaseTask<IParameterMetadata>
   {
      static readonly Logging.BothLogs log = new Logging.BothLogs(
         new Logging.DoubleLog(typeof(ParameterDefinitionTask)));
      bool includeDogs;
      bool includeTranslatedTexts;
      IVehicle vehicle;

      /// <summary>
      /// Requests metadata without the includeDogs and includeTranslatedTexts extras.
      /// </summary>
      internal ParameterDefinitionTask(
         IParameterDataSource dataSource,
         Func<FilterExpression<IParameterFilter>> parameterFilter,
         int priority, IVehicle vehicle)
         : this(dataSource, parameterFilter, priority, false, false, vehicle)
      { }
      internal ParameterDefinitionTask(
         IParameterDataSource dataSource,
         Func<FilterExpression<IParameterFilter>> parameterFilter,
         int priority, bool includeDogs, bool includeTranslatedTexts,
         IVehicle vehicle)
         : base(priority)
      {
         this.dataSource = dataSource;
         this.parameterFilter = parameterFilter;
         this.includeDogs = includeDogs;
         this.includeTranslatedTexts = includeTranslatedTexts;
         this.vehicle = vehicle;
      }
      protected override void Query()
      {
         // Checked at query time, so a null source becomes the task's recorded failure rather than
         // an error at construction.
         if (dataSource == null)
            throw log.Fatal(
               new DataSourceMissingException(typeof(IParameterDataSource)));

         result =
            new Dictionary<string, IParameterMetadata>();

         foreach (IParameterMetadata item in
             QueryMetadatas())
         {
            // Dictionary.Add throws ArgumentException on a repeated parameter code. That exception
            // is not wrapped and becomes the task's failure.
            result.Add(item.Definition.ParameterCode, item);
         }
      }

      private IList<IParameterMetadata> QueryMetadatas()
      {
         try
         {
            // The delegate is invoked inside the try, so an exception from parameterFilter is
            // wrapped into DataSourceQueryException just like one from the source.
            return dataSource.MetadataSource.GetParameterMetadata(
                parameterFilter(), includeDogs,
                includeTranslatedTexts, vehicle);
         }
         catch (Exception exception)
         {
            throw log.Error(new DataSourceQueryException(dataSource,
               typeof(IParameterMetadataSource).Name,
               "GetParameterMetadata", exception));
         }
      }

      protected override string MeasurementName
      {
         get { return "ParamDef"; }
      }
   }
   #endregion

   #region ParameterDiagnosticObjectsGroupsTask
   class ParameterDiagnosticObjectsGroupsTask
      : ParameterDatabaseTask<DiagnosticObjectGroupCollection>
   {
      static readonly Logging.BothLogs log = new Logging.BothLogs(
         new Logging.DoubleLog(typeof(ParameterPresentationTask)));
      bool includeTranslatedTexts;
      IVehicle vehicle;

      internal ParameterDiagnosticObjectsGroupsTask(
         IParameterDataSource dataSource,
         Func<FilterExpression<IParameterFilter>> parameterFilter,
         int priority, bool includeTranslatedTexts, IVehicle vehicle)
         : base(priority)
      {
         // Unlike the other tasks here, this one rejects a null data source when it is
         // constructed.
         Check.NotNull.Require(log, dataSource, "dataSource");
         this.dataSource = dataSource;
         this.parameterFilter = parameterFilter;
         this.includeTranslatedTexts = includeTranslatedTexts;
         this.vehicle = vehicle;
      }
      protected override void Query()
      {
         result = new Dictionary<string, DiagnosticObjectGroupCollection>();

         foreach (IParameterMetadata item in
             QueryMetadatas())
         {
            // Keeps only each metadata's diagnostic object groups, keyed by parameter code. A
            // repeated code throws from Dictionary.Add.
            result.Add(item.Definition.ParameterCode, item.DiagnosticObjectGroups);
         }
      }

      private IList<IParameterMetadata> QueryMetadatas()
      {
         try
         {
            // Passes true in the position where ParameterDefinitionTask passes its includeDogs
            // flag.
            return dataSource.MetadataSource.GetParameterMetadata(
                parameterFilter(), true,
                includeTranslatedTexts, vehicle);
         }
         catch (Exception exception)
         {
            throw log.Error(new DataSourceQueryException(dataSource,
               typeof(IParameterMetadataSource).Name,
               "GetParameterMetadata", exception));
         }
      }

      protected override string MeasurementName
      {
         get { return "ParamDiagnostocObjectGroups"; }
      }
   }
   #endregion

   #region ParameterDidInfoTask
   class ParameterDidInfoTask
      : ParameterDatabaseTask<IParameterDidInfo>
   {
      /// <summary>
      /// Immutable DID description, used for the fixed entries added after the query.
      /// </summary>
      internal class ParameterDidInfo
         : IParameterDidInfo
      {
         public ParameterDidInfo(string parameterCode, ushort did, uint dataSize)
         {
            ParameterCode = parameterCode;
            DID = did;
            DataSize = dataSize;
         }
         #region IParameterDidInfo Members
         public string ParameterCode
         {
            get; private set;
         }
         public ushort DID
         {
            get; private set;
         }
         public uint DataSize
         {
            get; private set;
         }
         #endregion

      }
      static readonly Logging.BothLogs log = new Logging.BothLogs(
         new Logging.DoubleLog(typeof(ParameterDidInfoTask)));
      private IParameterFilter filter;
      private IVehicle vehicle;

      /// <summary>
      /// Takes the filter itself instead of a delegate, so the inherited parameterFilter field
      /// stays unset.
      /// </summary>
      internal ParameterDidInfoTask(
IParameterDataSource dataSource,
Architecture.Commands.ParameterRequest.IParameterFilter parameterFilter,
IVehicle vehicle,
         int priority)
         : base(priority)
      {
         this.dataSource = dataSource;
         this.filter = parameterFilter;
         this.vehicle = vehicle;
      }
      protected override void Query()
      {
         if (dataSource == null)
            throw log.Fatal(
               new DataSourceMissingException(typeof(IParameterDataSource)));

         result =
            new Dictionary<string, IParameterDidInfo>();

         foreach (IParameterDidInfo item in
             QueryDidInfos())
         {
            result.Add(item.ParameterCode, item);
         }
         // Each of the three fixed entries is added only when the source returned nothing for that
         // code, so source data takes precedence. An empty source result still yields these three
         // entries.
         if (!result.ContainsKey("P1AFT"))
         {
            result.Add(
               "P1AFT",
               new ParameterDidInfo("P1AFT", 0x1100, 1));
         }
         if (!result.ContainsKey("P1AFR"))
         {
            result.Add(
               "P1AFR",
               new ParameterDidInfo("P1AFR", 0x1102, 2));
         }
         if (!result.ContainsKey("P1AFS"))
         {
            result.Add(
               "P1AFS",
               new ParameterDidInfo("P1AFS", 0x1104, 4));
         }
      }

      private IList<IParameterDidInfo> QueryDidInfos()
      {
         try
         {
            // Any exception from the DID info source is wrapped with the source interface and
            // method names, then logged as an error.
            return dataSource.DidInfoSource.GetDidInfo(filter, vehicle);
         }
         catch (Exception exception)
         {
            throw log.Error(new DataSourceQueryException(dataSource,
               typeof(IParameterDidInfoSource).Name,
               "GetDidInfo", exception));
         }
      }

      protected override string MeasurementName
      {
         get { return "DidInfo"; }
      }
      /// <summary>
      /// Replaces the inherited filter description, which reads the delegate field this task never
      /// sets.
      /// </summary>
      protected override string MeasurementAdditional
      {
         get { return "NOT IMPLEMENTED"; }
      }
   }
   #endregion
}
