using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest;
using static Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest.VehicleAndEcuIdentification;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.ExceptionHelper;
using Torronix.ApciPlus.Tea2Plus.Extensions;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Architecture.Results;

namespace Torronix.ApciPlus.Tea2Plus.Extensions
{
    internal static class ParameterRequestTaskExtension
    {
        /// <summary>
        /// Wraps a single node in a new vehicle; a null node gives a null vehicle.
        /// </summary>
        internal static IVehicle ToVehicle(this INode node)
        {
            if (node != null)
            {
                return new Vehicle
                {
                    Nodes = { node },
                };
            }
            else
            {
                return null;
            }
        }

        internal static bool IsNotNullAndComplete(this ITask task)
        {
            if (task != null && task.State == TaskState.Completed)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        internal static bool IsNotNullAndNotComplete(this ITask task)
        {
            if (task != null && task.State != TaskState.Completed)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Method to find parameters that are not defined in the CBF but are used in DisplayConditions.
        /// The found parameter codes need to be requested in addition to the ones from the CBF so that
        /// the display condition trees are complete.
        /// </summary>
        /// <param name="allParams">DisplayCondition of this parameter is searched</param>
        /// <param name="paramCodes">to search in DisplayCondition string</param>
        /// <returns>list of parameters codes which are not defined in the CBF</returns>
        internal static List<string> FindCoupledParameters(this IEnumerable<Tea2PlusParameter> allParams, List<string> paramCodes)
        {
            var result = new List<string>();
            foreach (var code in paramCodes)
            {
                // Each requested code is checked against the parameters its display condition
                // refers to. A referenced code is kept only if every parameter whose condition
                // mentions it is also among the requested codes. The same code can be added once
                // for each requester that references it.
                foreach (var item in allParams.FindCoupledParameters(code))
                {
                    var found = true;
                    // Check that every parameter coupled to it is among the given codes
                    var notFound = FindCoupledTo(allParams, item);
                    foreach (var critical in notFound)
                    {
                        if (!paramCodes.Contains(critical))
                        {
                            found = false;
                        }
                    }
                    if (found)
                    {
                        result.Add(item);
                    }
                }

            }
            return result;
        }

        /// <summary>
        /// Method to find parameters that are related to the given parameters in Relations.
        /// </summary>
        /// <param name="relations">relations to search</param>
        /// <param name="errorParams">parameter codes to search for in the relations</param>
        /// <returns>list of parameter codes related to the given ones</returns>
        internal static List<string> FindRelatedTo(this IEnumerable<Relation> relations, List<string> errorParams)
        {
            var result = new List<string>();
            foreach (var item in relations)
            {
                // A relation is symmetric for this search: a match on either side yields the other
                // side. Duplicates are not removed.
                if (errorParams.Contains(item.Less))
                {
                    result.Add(item.Greater);
                }
                if (errorParams.Contains(item.Greater))
                {
                    result.Add(item.Less);
                }
            }
            return result;
        }

        internal static List<string> FindCoupledTo(this IEnumerable<Tea2PlusParameter> allParams, List<string> paramCodes)
        {
            var result = new List<string>();
            foreach (var code in paramCodes)
            {
                var list = allParams.FindCoupledTo(code);
                result.AddRange(list);
            }
            return result;
        }

        internal static List<string> FindCoupledParameters(this IEnumerable<Tea2PlusParameter> allParams, string paraCode)
        {
            var resultList = new List<string>();
            // First throws when the code is not among the parameters, so every code passed in must
            // exist in allParams.
            var param = allParams.First(p => p.Id.Code.Equals(paraCode));
            resultList.AddRange(FindParameterCode(param.DisplayCondition).Distinct());
            return resultList;
        }

        internal static List<string> FindCoupledTo(this IEnumerable<Tea2PlusParameter> allParams, string code)
        {
            // This is a plain substring match on "$code", so code "AB" also matches "$ABC". A null
            // DisplayCondition throws here.
            return allParams.Where(p => p.DisplayCondition.Contains($"${code}")).Select(p => p.Id.Code).ToList();
        }

        internal static List<string> FindCoupledParameterCodes(this IEnumerable<IParameterBinding> bindings)
        {
            var resultList = new List<string>();
            foreach (var item in bindings)
            {
                if (!string.IsNullOrEmpty(item.DisplayCondition))
                {
                    resultList.AddRange(FindParameterCode(item.DisplayCondition).Distinct());
                }
            }
            return resultList;
        }

        internal static List<string> FindParameterCode(this string displayCondition)
        {

            var resultList = new List<string>();
            // Codes follow "($" in the condition. For "($AB:x) && ($CD.y)" the pieces are "AB:x)
            // && " and "CD.y)", and the result is ["AB","CD"].
            var pa = displayCondition.Split(new string[] { "($" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var item in pa)
            {
                // The piece before the first "($" is text that precedes any code, so it is skipped
                // when it contains '('. If the condition starts with "($", the first piece is a
                // real code and is kept unless it holds another '('.
                if (pa[0] != item || !item.Contains('('))
                {
                    var codes = item.Split(':', '.', '[', ']', '<', '>', ' ', ')', '=', '!');
                    // Only leading tokens shorter than six characters count as codes; longer ones
                    // are ignored.
                    if (codes.Length > 0 && codes[0].Length < 6)
                    {
                        resultList.Add(codes[0]);
                    }
                }
            }
            return resultList;
        }

        internal static void FillParametersWithPresentations(this IEnumerable<Tea2PlusParameter> parameters, IDictionary<string, IParameterPresentation> presentations)
        {
            foreach (var pair in presentations)
            {
                parameters.FirstOrDefault(p => p.Id.Code == pair.Key)?.Fill(pair.Value);
            }
        }

        internal static void AddPresentationOnlyParameters(this IList<Tea2PlusParameter> parameters, IDictionary<string, IParameterPresentation> presentations)
        {
            foreach (var pair in presentations)
            {
                // Adds one parameter per presentation without checking whether a parameter with
                // that code already exists.
                parameters.Add(new Tea2PlusParameter(pair.Value));
            }
        }

        internal static void AddDiagnosticObjectGroupsOnlyParameters(this IList<Tea2PlusParameter> parameters, IDictionary<string, DiagnosticObjectGroupCollection> groups)
        {
            foreach (var key in groups.Keys)
            {
                parameters.Add(new Tea2PlusParameter(key, groups[key]));
            }
        }

        /// <summary>
        /// Remove parameters which are related to parameters with ReadError. These parameters
        /// cannot have valid values as Relations cannot be checked.
        /// </summary>
        /// <param name="errorParametersUniqueCoupling">parameter codes to remove the related ones from</param>
        /// <param name="relationResult">The relation result</param>
        internal static void RemoveRelatedParameters(this List<string> errorParametersUniqueCoupling, IRelationsResult relationResult)
        {
            if (relationResult.RelatedParameterCodes.Count > 0)
            {
                // ToList copies the matches first, so the list can be modified while iterating
                // over it.
                foreach (var paraCode in errorParametersUniqueCoupling.Where(paraCode => relationResult.RelatedParameterCodes.Contains(paraCode)).ToList())
                {
                    errorParametersUniqueCoupling.Remove(paraCode);
                }
            }
        }

        internal static void RemoveParametersWithDisplayConditionsErrors(this ParameterContext context, List<Tea2PlusParameter> allParams, List<string> errorParamCodes)
        {
            // Coupled codes are removed from the context before the requested error codes
            // themselves.
            var result = allParams.FindCoupledParameters(errorParamCodes);
            context.RemoveRelatedParameters(result);
            context.RemoveRequestedParameters(errorParamCodes);
        }

        internal static void RemoveParametersWithDisplayConditionsErrors(this ParameterContext context, List<Tea2PlusParameter> allParams, List<string> errorParamCodes, IRelationsResult relationResult, List<string> relatedToErrorParameters)
        {
            var result = allParams.FindCoupledParameters(errorParamCodes);
            // Codes that already appear in the relation result are kept out of the coupled
            // removal; only the rest is dropped from the context.
            result.RemoveRelatedParameters(relationResult);
            context.RemoveRelatedParameters(result);
            context.RemoveRequestedParameters(errorParamCodes);
        }
    }
}

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    public class ApplicationComponents : IEnumerable<ApplicationComponent>, System.Collections.IEnumerable
    {
        private const int SSCRecordSize = 12;
        private const int moduleCountIndex = 0;
        private byte[] messageData;
        private int start;
        private int length;
        private List<ApplicationComponent> items = new();

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationComponents"/>
        /// class by specifying the messagedata and the index.
        /// </summary>
        /// <param name="messageData">The data array which holds the messagedata
        /// </param>
        /// <param name="start">The start index to be used in the messageData
        /// array.</param>
        internal ApplicationComponents(byte[] messageData, int start)
        {
            this.messageData = messageData;
            this.start = start;
            // In this constructor the rest of the array from start counts as the data.
            this.length = messageData.Length - start;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationComponents"/>
        /// class from a single component.
        /// </summary>
        /// <param name="moduleType"></param>
        /// <param name="partNumber"></param>
        /// <param name="revision"></param>
        internal ApplicationComponents(ModuleType moduleType, string partNumber, string revision)
        {
            this.Add(moduleType, partNumber, revision);
        }

        internal void Add(ModuleType moduleType, string partNumber, string revision)
        {
            this.items.Add(new ApplicationComponent(moduleType, partNumber, revision));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationComponents"/>
        /// class.
        /// </summary>
        /// <param name="messageData">The data array which holds the messagedata
        /// </param>
        /// <param name="index">The index start index to interpret from.</param>
        /// <param name="validTypes">Valid moduleTypes</param>
        internal ApplicationComponents(byte[] messageData, ref int index,
            ModuleType[] validTypes)
        {
            this.messageData = messageData;
            start = index;

            // The first byte is the component count. Each record that follows is 12 bytes long.
            int count = messageData[start];

            for (int i = 0; i < count; i++)
            {
                // For example, with start 5, record i=2 begins at 5 + 1 + 24 = 30.
                int listIndex = start + (1 + (i * SSCRecordSize));

                if (listIndex < messageData.Length)
                {
                    ApplicationComponent moduleData =
                        new ApplicationComponent(messageData, listIndex,
                        validTypes);

                    // A truncated record stops parsing. The components already read are kept, and
                    // Exception reports the problem.
                    if (moduleData.Exception is ComponentIdentificationDataException)
                    {
                        Exception =
                            new FormatException(
                                "There was not enough data in the array when interpreting data from did. The last entry in collection is not complete.",
                                moduleData.Exception);

                        break;
                    }
                    else
                    {
                        items.Add(moduleData);
                    }
                }
                else
                {
                    Exception =
                        new FormatException(
                        $"The number of modules specified in messageData, {count}, is to large. Number of found modules = {items.Count} ");

                    break;
                }
            }

            // The length comes from the declared count even when parsing stopped early. For
            // example, count 3 gives 37 bytes, and index is clamped to the array end.
            length = (count * SSCRecordSize) + 1;
            index += length;

            if (index > messageData.Length)
            {
                index = messageData.Length;
            }
        }

        /// <summary>
        /// Gets a value representing the exception, if any, that the ApplicationComponents has.
        /// If null, the ApplicationComponents is consider safe to use.
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// Gets the number of items in the ApplicationComponents.
        /// </summary>
        public int Count
        {
            get
            {
                return items.Count;
            }
        }

        /// <summary>
        /// Access the ApplicationComponent at the given index.
        /// </summary>
        /// <param name="i">The index.</param>
        /// <returns>An ApplicationComponent entry.</returns>
        public ApplicationComponent this[int i]
        {
            get { return items[i]; }
        }

        /// <summary>
        /// Gets the underlying array of data that this collection is based on.
        /// </summary>
        public byte[] MessageData
        {
            get
            {
                if (messageData == null)
                {
                    return null;
                }

                return messageData.Skip(start).Take(length).ToArray();
            }
        }

        /// <summary>
        /// Convert the ApplicationComponents to a readable string
        /// </summary>
        /// <returns>The underlying message data as text.</returns>
        public override string ToString()
        {
            if (messageData == null)
            {
                return string.Empty;
            }

            return IsoLatin1.GetString(messageData, start, length);
        }

        public IEnumerator<ApplicationComponent> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.items.GetEnumerator();
        }
    }
}
