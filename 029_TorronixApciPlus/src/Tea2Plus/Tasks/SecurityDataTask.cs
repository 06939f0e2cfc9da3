/*
 * Fetches security data for a vehicle's nodes from an ISecuritySource, keyed by strings built from
 * each node's part number. The single-node constructor wraps that node in a new Vehicle, so both
 * constructors feed the same loop. Query checks the source first. QuerySecurityData then builds
 * one key per node that has a part number and stores the source's dictionary as the task result.
 */
using System;
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    internal class SecurityDataTask : DataSourceDictionaryTask<LevelSecurityData>
    {
        private static BothLogs log = new BothLogs(new DoubleLog(typeof(SecurityDataTask)));

        private readonly ISecuritySource dataSource;
        private readonly IVehicle vehicle;

        #region TaskExecution

        internal SecurityDataTask(ISecuritySource dataSource, INode node, int priority)
            : base(priority)
        {
            this.dataSource = dataSource;
            this.vehicle = new Vehicle();
            this.vehicle.Nodes.Add(node);
        }

        internal SecurityDataTask(ISecuritySource dataSource, IVehicle vehicle, int priority)
            : base(priority)
        {
            this.dataSource = dataSource;
            this.vehicle = vehicle;
        }

        protected override void Query()
        {
            if (dataSource == null)
            {
                throw log.Fatal(new DataSourceMissingException(typeof(ISecuritySource)));
            }

            result = QuerySecurityData();
        }

        #endregion

        private IDictionary<string, LevelSecurityData> QuerySecurityData()
        {
            try
            {
                List<string> partnumbers = new List<string>();
                // The foreach casts each node to Tea2PlusNode, and any other INode type throws
                // InvalidCastException, which the catch below wraps.
                foreach(Tea2PlusNode node in this.vehicle.Nodes)
                {
                    string partnumber = node.MswPartnumber;
                    string buildId = "";
                    if (!string.IsNullOrEmpty(partnumber))
                    {
                        if (node.identification.BuildComponents != null)
                        {
                            // When several build components match, the last one wins because the
                            // loop never stops early.
                            foreach (BuildComponent bc in node.identification.BuildComponents)
                            {
                                if (bc.PartNumber == partnumber)
                                {
                                    buildId = bc.BuildId.Trim();
                                }
                            }
                        }

                        if (string.IsNullOrEmpty(buildId))
                        {
                            partnumbers.Add(partnumber);
                        }
                        else
                        {
                            // For example, part number P1 with build id ' B2 ' gives the key
                            // P1_[]_B2. With no matching component, or with a blank build id, the
                            // key is just P1.
                            partnumbers.Add(partnumber + "_[]_" + buildId);
                        }
                    }
                }


                return dataSource.GetSecurityData(partnumbers);
            }
            catch (Exception e)
            {
                // Every failure, including an exception from the source call, reaches the caller
                // as a logged DataSourceQueryException wrapping the original.
                throw log.Error(new DataSourceQueryException(dataSource, "ISecuritySource", "GetSecurityData", e));
            }
        }

        protected override string MeasurementName { get { return "Security"; } }
    }
}
