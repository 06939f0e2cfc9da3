using System;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// When expected test bindings have not been loaded.
    /// </summary>
    public class TestBindingMissingException : Exception
    {
        internal TestBindingMissingException(string msw, string testCode)
            : base(string.Format("MSW specific information for test {0} not found in database. MSW: {1}", testCode, msw))
        {
            Msw = msw;
            TestCode = testCode;
        }

        /// <summary>
        /// For the case where the whole MSW is missing; TestCode is set to empty rather than null,
        /// so callers can test its length.
        /// </summary>
        internal TestBindingMissingException(string msw)
            : base(string.Format("MSW not found in database. MSW: {0}", msw))
        {
            Msw = msw;
            // Empty means the failure was not tied to a specific test.
            TestCode = "";
        }

        /// <summary>
        /// The MSW for which need TestBindings.
        /// </summary>
        public string Msw { get; private set; }

        /// <summary>
        /// In case TestBindings not found for a specific test, this property will indicate which test.
        /// </summary>
        public string TestCode { get; private set; }
    }
}
