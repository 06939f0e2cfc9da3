/*
 * Collects up to four validation failures for a hardware component: part number, issue revision,
 * serial number and module. The setters are internal, so code in this assembly can attach failures
 * after construction. Because Message is rebuilt on every read, it always reflects the current
 * set. IsEmpty reports whether none were attached.
 */
using System;
using System.Text;

namespace Torronix.ApciPlus.Error
{
    public class HardwareComponentException : Exception
    {
        /// <summary>
        /// Kept separately because the Message override reads this field rather than the base
        /// message. The single-string constructor stores its text only here.
        /// </summary>
        private string message;

        public PartNumberValidationException PartNumberValidationException { get; internal set; }

        public IssueRevisionValidationException IssueRevisionValidationException { get; internal set; }

        public SerialNumberValidationException SerialNumberValidationException { get; internal set; }

        public ModuleValidationException ModuleValidationException { get; internal set; }

        public bool IsEmpty
        {
            get
            {
                return IssueRevisionValidationException == null &&
                            ModuleValidationException == null &&
                            PartNumberValidationException == null &&
                            SerialNumberValidationException == null;
            }
        }

        internal HardwareComponentException(string message,
                                            PartNumberValidationException partNumberValidationException,
                                            IssueRevisionValidationException issueRevisionValidationException,
                                            SerialNumberValidationException serialNumberValidationException,
                                            ModuleValidationException moduleValidationException)
            : base(message)
        {
            this.message = message;
            PartNumberValidationException = partNumberValidationException;
            IssueRevisionValidationException = issueRevisionValidationException;
            SerialNumberValidationException = serialNumberValidationException;
            ModuleValidationException = moduleValidationException;
        }

        internal HardwareComponentException(string message)
        {
            this.message = message;
        }

        internal HardwareComponentException()
            : base()
        {

        }

        /// <summary>
        /// Starts with the stored message, or with "Error(s):" when it is null. It then appends
        /// each non-null failure's message after a space, in the fixed order part number, issue
        /// revision, serial number, module. For example, a null message with only part number and
        /// module set yields "Error(s): &lt;part&gt; &lt;module&gt;".
        /// </summary>
        public override string Message
        {
            get
            {
                var builder = new StringBuilder();

                if (message != null)
                    builder.Append(message);
                else
                    builder.Append("Error(s):");

                if (PartNumberValidationException != null)
                    builder.AppendFormat(" {0}", PartNumberValidationException.Message);

                if (IssueRevisionValidationException != null)
                    builder.AppendFormat(" {0}", IssueRevisionValidationException.Message);

                if (SerialNumberValidationException != null)
                    builder.AppendFormat(" {0}", SerialNumberValidationException.Message);

                if (ModuleValidationException != null)
                    builder.AppendFormat(" {0}", ModuleValidationException.Message);

                return builder.ToString();
            }
        }
    }
}
