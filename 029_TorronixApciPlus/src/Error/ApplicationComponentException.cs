using System;
using System.Text;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// The validation errors of an application component's identification data.
    /// </summary>
    public class ApplicationComponentException : Exception
    {
        public PartNumberValidationException PartNumberValidationException { get; internal set; }

        public IssueRevisionValidationException IssueRevisionValidationException { get; internal set; }

        public ModuleValidationException ModuleValidationException { get; internal set; }

        /// <summary>
        /// True while no check has recorded an error; the setters are internal, so only this
        /// assembly fills them in.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return PartNumberValidationException == null &&
                               IssueRevisionValidationException == null &&
                               ModuleValidationException == null;
            }
        }

        internal ApplicationComponentException()
            : base()
        {
        }

        /// <summary>
        /// Lists the set errors in a fixed order, each after one space; with none set the text is
        /// just "Error(s):".
        /// </summary>
        public override string Message
        {
            get
            {
                var builder = new StringBuilder("Error(s):");

                if (PartNumberValidationException != null)
                    builder.AppendFormat(" {0}", PartNumberValidationException.Message);

                if (IssueRevisionValidationException != null)
                    builder.AppendFormat(" {0}", IssueRevisionValidationException.Message);

                if (ModuleValidationException != null)
                    builder.AppendFormat(" {0}", ModuleValidationException.Message);

                return builder.ToString();
            }
        }
    }
}
