/*
 * Exposes security, software, language, test, unit and fault-code lookups by forwarding them. Each
 * member wraps a call to the same-named method on the lambda parameter and passes that lambda to
 * ExecuteDataSourceExpression, which is defined elsewhere. Each member returns whatever
 * ExecuteDataSourceExpression yields, except SetDefaultLanguage, which returns nothing. Arguments
 * are captured by the lambda and handed on unchanged, so null or empty input is handled by the
 * target method.
 */
using System.CodeDom;
using System.Collections.Generic;
using System.Linq.Expressions;
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using Torronix.ApciPlus;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Tea2;
using Torronix.ApciPlus.Tea2.DataSource;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Tea2Plus.Entities;
using ElvaRo.ApciPlus.Interfaces;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace ElvaRo.ApciPlus.Domain.DataSources.Proxy
{
    internal partial class ProxyDataSource : DataSourceBase, IElvaRoDataSource
    {
        //IElvaRoDataSource
        #region IElvaRoDataSource

        // SecuritySource
        public IDictionary<string, LevelSecurityData> GetSecurityData(IEnumerable<string> msws)
        {
            // The msws sequence is captured as given and is not enumerated here, so any deferred
            // query runs wherever the target method reads it.
            return ExecuteDataSourceExpression(x => x.GetSecurityData(msws));
        }
        public ISecurityData GetMhwSecurityData(string hwPartNumber)
        {
            return ExecuteDataSourceExpression(x => x.GetMhwSecurityData(hwPartNumber));
        }
        /// <summary>
        /// This is the only virtual member in this part, so a derived class can replace how PBL
        /// security data is fetched while the others keep forwarding.
        /// </summary>
        public virtual ISecurityData GetPblSecurityData(string pblPartNumber, string chassisId, NodeName nodeName, string programmingScriptId)
        {
            return ExecuteDataSourceExpression(x => x.GetPblSecurityData(pblPartNumber, chassisId, nodeName, programmingScriptId));
        }

        public bool IsDoipSupported(string pblPartnumber, string hwPartNumber)
        {
            return ExecuteDataSourceExpression(x => x.IsDoipSupported(pblPartnumber, hwPartNumber));
        }
        public MaximumResetTimes GetMaximumResetTimes(string pblPartnumber, string hwPartNumber)
        {
            return ExecuteDataSourceExpression(x => x.GetMaximumResetTimes(pblPartnumber, hwPartNumber));
        }

        public string GetSidCaption(byte mid, short sid)
        {
            return ExecuteDataSourceExpression(x => x.GetSidCaption(mid, sid));
        }
        /// <summary>
        /// Because of params, callers may list SID numbers one by one or pass an array; with none
        /// listed, sidNumbers is an empty array rather than null.
        /// </summary>
        public SidCaptionResults GetSidCaptionsForMid(byte mid, params short[] sidNumbers)
        {
            return ExecuteDataSourceExpression(x => x.GetSidCaptionsForMid(mid, sidNumbers));
        }
        public SoftwareInformation GetSoftwareInformation(string softwarePartnumber)
        {
            return ExecuteDataSourceExpression(x => x.GetSoftwareInformation(softwarePartnumber));
        }

        //LanguageData
        public IEnumerable<string> GetSupportedLanguages()
        {
            return ExecuteDataSourceExpression(x => x.GetSupportedLanguages());
        }

        //TestDataSource
        public TestInfo GetTestInfo(Tea2Node node)
        {
            return ExecuteDataSourceExpression(x => x.GetTestInfo(node));
        }

        //UnitDataSource
        public Unit GetUnit(byte unitIdentifier, byte quantityId)
        {
            // GetUnit has two overloads: two bytes, unit identifier plus quantity ID, select this
            // one, and a single string selects the global-ID overload below.
            return ExecuteDataSourceExpression(x => x.GetUnit(unitIdentifier, quantityId));
        }

        public Unit GetUnit(string globalId)
        {
            return ExecuteDataSourceExpression(x => x.GetUnit(globalId));
        }

        public List<Unit> GetUnitsForPhysicalDimension(byte quantityCode)
        {
            return ExecuteDataSourceExpression(x => x.GetUnitsForPhysicalDimension(quantityCode));
        }

        /// <summary>
        /// GetUnitsForPhysicalDimension takes a byte, while this differently named method has two
        /// overloads, one taking a PhysicalDimension and one taking a string global ID.
        /// </summary>
        public List<Unit> GetUnitsFromPhysicalDimension(PhysicalDimension pd)
        {
            return ExecuteDataSourceExpression(x => x.GetUnitsFromPhysicalDimension(pd));
        }

        public List<Unit> GetUnitsFromPhysicalDimension(string globalId)
        {
            return ExecuteDataSourceExpression(x => x.GetUnitsFromPhysicalDimension(globalId));
        }

        //FailureComponentDataSource
        public bool IsDtcSupportedByMsw(Dtc dtc, string msw)
        {
            return ExecuteDataSourceExpression(x => x.IsDtcSupportedByMsw(dtc, msw));
        }

        /// <summary>
        /// This overload takes a raw ushort fault code, whereas the one above takes a Dtc object;
        /// both forward to the same-named method.
        /// </summary>
        public bool IsDtcSupportedByMsw(ushort faultCode, string msw)
        {
            return ExecuteDataSourceExpression(x => x.IsDtcSupportedByMsw(faultCode, msw));
        }

        //LanguageData
        public void SetDefaultLanguage()
        {
            // The call is forwarded for its effect only, and no value is passed back to the
            // caller.
            ExecuteDataSourceExpression(x => x.SetDefaultLanguage());
        }
        #endregion
    }
}
