/*
 * Builds the list of on-vehicle tests for one node by queuing subtasks in a sequential set and
 * merging their results once the set has run. The constructor picks subtasks from the requested
 * property flags: definitions, bindings, captions, or a text-collection step followed by a
 * translation step. GetTextsFromTask fills the shared textsForTranslation list from the definition
 * task's result. GetResult rethrows a failure, returns null until the set has completed, and then
 * joins definitions, bindings or captions into Tea2PlusOnVehicleTest objects.
 */
using System.Collections.Generic;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2Plus.Commands.OnVehicleTestRequest;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Tea2Plus.Results;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
    /// <summary>
    /// This task gets all the tests, optionally captions and optionally bindings.
    /// </summary>
    internal class OnVehicleTestRequestTask : SequentialTaskSet
    {
        static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(OnVehicleTestRequestTask)));

        readonly Tea2PlusTestProperties properties;
        readonly Tea2PlusNode node;
        /// <summary>
        /// This list object is handed to TranslationTask in the constructor while it is still
        /// empty. GetTextsFromTask fills it later, when the Cliff step runs.
        /// </summary>
        List<TextPropertyValue> textsForTranslation = [];

        public OnVehicleTestRequestTask(
            IOnVehicleTestDataSource testSource,
            ITextDataSource textDataSource,
            Tea2PlusTestProperties properties,
            FilterExpression<ITestFilter> filter,
            Tea2PlusNode node,
            int priority)
            : base(priority)
        {
            this.properties = properties;
            this.node = node;

            // The properties' HasFlag is true when any bit of the mask is set, so definitions are
            // fetched when Definition or Binding is requested.
            if (this.properties.HasFlag(TestProperty.Definition | TestProperty.Binding))
            {
                // Subtasks are added in order, so the definition task is queued before the binding
                // task and before any Cliff that reads its result.
                this.Add(new TestDefinitionTask(testSource, filter, node, priority));
            }

            if (this.properties.HasFlag(TestProperty.Binding))
            {
                this.Add(new TestBindingTask(testSource, filter, node, priority));
            }

            if (
                this.properties.HasFlag(TestProperty.TranslatedTexts) &&
                !this.properties.HasFlag(TestProperty.Definition | TestProperty.Binding)
            )
            {
                // Captions are fetched separately only when no definitions are requested.
                // Otherwise the caption texts come from the definitions themselves.
                this.Add(new TestCaptionTask(testSource, filter, node, priority));
            }
            else if (
                this.properties.HasFlag(TestProperty.TranslatedTexts) &&
                this.properties.HasFlag(TestProperty.Definition | TestProperty.Binding)

            )
            {
                // This branch runs only when Definition or Binding is set, so a TestDefinitionTask
                // was added above. The Cliff is queued after it and before TranslationTask, so the
                // texts are collected before translation is queued to run.
                this.Add(new Cliff(this, this.GetTextsFromTask));
                this.Add(new TranslationTask(textDataSource, textsForTranslation, priority));
            }
        }

        /// <summary>
        /// This method can only get called if the preceding tasks have been completed already.
        /// </summary>
        private void GetTextsFromTask()
        {
            // In the only configuration that queues the Cliff, exactly one TestDefinitionTask has
            // been added, so First finds it.
            TestDefinitionTask? definitionTask = this.TasksOfType<TestDefinitionTask>().First();
            if (definitionTask != null)
            {
                foreach (KeyValuePair<string, ITestDefinition> definition in definitionTask.GetResult())
                {
                    // Each definition contributes its caption, its definition text, all of its
                    // data-definition texts and the values of its ECU-specific execution statuses.
                    this.textsForTranslation.Add(definition.Value.Caption);
                    this.textsForTranslation.Add(definition.Value.Definition);
                    this.textsForTranslation.AddRange(definition.Value.DataDefinitionTexts);
                    this.textsForTranslation.AddRange(definition.Value.EcuSpecificExecutionStatusValues.Select(p => p.Value));
                }
            }
        }

        private bool ValidateTaskCompleted()
        {
            if (State == TaskState.Failed)
            {
                // When the set has failed, the first recorded exception is rethrown. A failed set
                // with no exception is treated as an internal error and goes to the assertion.
                System.Exception? ex = GetFirstException();
                Check.NotNull.Assert(log, ex, "Task failed but there is no exception.");

                throw ex;
            }

            // Any state other than Completed, such as a set that is still running, yields false,
            // and GetResult then returns null.
            return State == TaskState.Completed;
        }

        private IDictionary<string, ITestDefinition>? GetDefinitionResult()
        {
            return FirstOrDefaultOfType<TestDefinitionTask>()?.GetResult();
        }

        private IDictionary<string, ITestBinding>? GetBindingResult()
        {
            return FirstOrDefaultOfType<TestBindingTask>()?.GetResult();
        }

        private IDictionary<string, ITestCaption>? GetCaptionResult()
        {
            return FirstOrDefaultOfType<TestCaptionTask>()?.GetResult();
        }

        public OnVehicleTestRequestResults? GetResult()
        {
            if (!ValidateTaskCompleted())
            {
                return null;
            }

            return new OnVehicleTestRequestResults(GetTestDefinitions());
        }

        private List<Tea2PlusOnVehicleTest> GetTestDefinitions()
        {
            IDictionary<string, ITestDefinition> definitions = GetDefinitionResult();
            IDictionary<string, ITestBinding> bindings = GetBindingResult();
            IDictionary<string, ITestCaption> captions = GetCaptionResult();

            List<Tea2PlusOnVehicleTest> tests = [];

            // This branch uses the same any-flag rule as the constructor, so only the task
            // results queued there are read. The result getters return null for tasks that were
            // never added.
            if (this.properties.HasFlag(TestProperty.Definition | TestProperty.Binding))
            {
                if (this.properties.HasFlag(TestProperty.Binding))
                {
                    AddBindings(definitions, bindings, tests);
                }
                else
                {
                    AddDefinitions(definitions, tests);
                }
            }
            else if (this.properties.HasFlag(TestProperty.TranslatedTexts))
            {
                AddCaptions(captions, tests);
            }

            return tests;
        }

        private void AddBindings(IEnumerable<KeyValuePair<string, ITestDefinition>> definitions, IDictionary<string, ITestBinding> bindings, ICollection<Tea2PlusOnVehicleTest> tests)
        {
            bool translatedTexts = this.properties.HasFlag(TestProperty.TranslatedTexts);
            foreach (KeyValuePair<string, ITestDefinition> definition in definitions)
            {
                // Each definition must have a binding under the same key. Bindings that have no
                // matching definition are ignored.
                if (bindings.TryGetValue(definition.Key, out ITestBinding? binding))
                {
                    ITestDefinition childDefinition = definition.Value;
                    tests.Add(new Tea2PlusOnVehicleTest(id: new Tea2PlusOnVehicleTestId(definition.Key), definition: childDefinition, binding: binding, translated: translatedTexts));
                }
                else
                {
                    // A missing binding stops the whole result: the exception carries the node's
                    // MswPartnumber and the test key, and it is logged before it is thrown. The
                    // partly filled list is local to GetTestDefinitions and is discarded.
                    TestBindingMissingException ex = new TestBindingMissingException(node.MswPartnumber, definition.Key);
                    throw log.Error(ex);
                }
            }
        }

        private void AddDefinitions(IEnumerable<KeyValuePair<string, ITestDefinition>> definitions, ICollection<Tea2PlusOnVehicleTest> tests)
        {
            bool translatedTexts = this.properties.HasFlag(TestProperty.TranslatedTexts);
            foreach (KeyValuePair<string, ITestDefinition> definition in definitions)
            {
                ITestDefinition childDefinition = definition.Value;
                // The translated flag only records whether TranslatedTexts was requested. No
                // translation output is read here.
                tests.Add(new Tea2PlusOnVehicleTest(id: new Tea2PlusOnVehicleTestId(definition.Key), definition: childDefinition, translated: translatedTexts));
            }
        }

        private static void AddCaptions(IEnumerable<KeyValuePair<string, ITestCaption>> captions, ICollection<Tea2PlusOnVehicleTest> tests)
        {
            foreach (KeyValuePair<string, ITestCaption> caption in captions)
            {
                // Caption-only tests are built without an id, definition or binding.
                tests.Add(new Tea2PlusOnVehicleTest(caption: caption.Value));
            }
        }
    }
}
