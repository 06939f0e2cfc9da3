using System;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Uwa0020;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// Contains information about RP1210 exceptions.
    /// </summary>
    public class Rp1210Exception : Exception
    {
        /// <summary>
        /// Used in constructor to signal that sub error code is not available.
        /// </summary>
        public const int NoSubErrorCodeAvailable = -1;
        /// <summary>
        /// Used as error description if none is available.
        /// </summary>
        public const string NoDescriptionAvailable = "";

        /// <summary>
        /// Starts empty so Message and Equals never see null; it is set from the driver lookup or a
        /// constructor.
        /// </summary>
        private string description = "";
        /// <summary>
        /// Used only when ErrorCode is NO_ERROR; Message then shows this text instead of the RP1210
        /// code.
        /// </summary>
        private string problem = "";

        /// <summary>
        /// Constructor initiate this object with RP1210 error information and RP1210 error information broker (IRp1210Connection object).
        /// </summary>
        /// <param name="function">RP1210 function that returned error code.</param>
        /// <param name="errorCode">RP1210 error code returned by function.</param>
        /// <param name="rp1210">Object that implements IRp1210Connection interface.</param>
        /// <param name="adapter">The adapter for which the error occurred.</param>
        public Rp1210Exception(Rp1210Function function, ErrorCodes errorCode, IRp1210Connection rp1210, IAdapter adapter)
        {
            Function = function;
            ErrorCode = errorCode;
            Adapter = adapter;

            // Runs after Function, ErrorCode and Adapter are set, because the lookup reads
            // ErrorCode and checks the Adapter type.
            ExtractErrorInfo(rp1210);
        }

        /// <summary>
        /// Constructor initiate this object with RP1210 error information and RP1210 error information broker (IRp1210Connection object).
        /// </summary>
        /// <param name="function">RP1210 function that returned error code.</param>
        /// <param name="errorCode">RP1210 error code returned by function.</param>
        /// <param name="rp1210">Object that implements IRp1210Connection interface.</param>
        /// <param name="adapter">The adapter for which the error occurred.</param>
        public Rp1210Exception(Rp1210Function function, Int16 errorCode, IRp1210Connection rp1210, IAdapter adapter)
            : this(function, (ErrorCodes)errorCode, rp1210, adapter)
        {
        }

        /// <summary>
        /// Constructor initiate this object with RP1210 function with adapter identifier that returned error code and error description.
        /// </summary>
        /// <param name="function">RP1210 function that returned error code.</param>
        /// <param name="adapter">The adapter for which the error occurred.</param>
        /// <param name="problem">Error description.</param>
        public Rp1210Exception(Rp1210Function function, IAdapter adapter, string problem)
        {
            Function = function;
            ErrorCode = ErrorCodes.NO_ERROR;
            Adapter = adapter;
            // A null problem becomes empty, so the message still reads "Error in X: ".
            this.problem = problem ?? "";
        }

        /// <summary>
        /// Constructor initiate this object with RP1210 function with adapter identifier that returned error code and wrapped exception.
        /// </summary>
        /// <param name="function">RP1210 function that returned error code.</param>
        /// <param name="adapter">The adapter for which the error occurred.</param>
        /// <param name="inner">Inner exception that has been catched and rethrown.</param>
        public Rp1210Exception(Rp1210Function function, IAdapter adapter, Exception inner)
            : base(null, inner)
        {
            Function = function;
            // Set to NO_ERROR so Message shows the problem text, which points to the inner
            // exception.
            ErrorCode = ErrorCodes.NO_ERROR;
            Adapter = adapter;
            this.problem = "RP1210 access error (see inner exception for details).";
        }

        /// <summary>
        /// Constructor initiate this object with RP1210 function with adapter identifier that returned error code and error description.
        /// </summary>
        /// <param name="rp1210Function">RP1210 function that returned error code.</param>
        /// <param name="errorCode">RP1210 error code returned by function.</param>
        /// <param name="adapter">The adapter for which the error occurred.</param>
        /// <param name="errorDescription">Error description.</param>
        public Rp1210Exception(Rp1210Function rp1210Function, Int16 errorCode, IAdapter adapter, string errorDescription)
        {
            Function = rp1210Function;
            ErrorCode = (ErrorCodes)errorCode;
            Adapter = adapter;
            // Set directly without a driver lookup; SubErrorCode stays NoSubErrorCodeAvailable,
            // and a null description becomes empty.
            description = errorDescription ?? "";
        }

        /// <summary>
        /// Overrided Message property, used to format error information.
        /// </summary>
        public override string Message
        {
            get
            {
                // NO_ERROR marks the constructors that carry a problem text instead of a driver
                // error code.
                if (ErrorCode == ErrorCodes.NO_ERROR)
                {
                    return GetProblemMessage();
                }

                return GetRp1210ErrorMessage();
            }
        }

        private string GetProblemMessage()
        {
            return string.Format("Error in {0}: {1}", Function, problem);
        }
        private string GetRp1210ErrorMessage()
        {
            // The code is cast to Int16 so it prints as four hex digits, e.g. -1 prints as 0xffff.
            string message = string.Format("{0} returned {1} (0x{2:x4})", Function, ErrorCode, (Int16)ErrorCode);
            // Leaves out the subError part when the driver gave no sub code.
            if (SubErrorCode != NoSubErrorCodeAvailable)
            {
                message += string.Format(" subError=0x{0:x8}", SubErrorCode);
            }
            if (Description.Length > 0)
            {
                message += string.Format(" \"{0}\"", Description);
            }
            return message;
        }

        /// <summary>
        /// RP1210 function thet returned errror code.
        /// </summary>
        public Rp1210Function Function { get; }

        /// <summary>
        /// RP1210 error code returned by function.
        /// </summary>
        public ErrorCodes ErrorCode { get; }

        /// <summary>
        /// Built in int type for vendor specific error information. Not used when NoSubErrorCodeAvailable.
        /// </summary>
        public int SubErrorCode { get; private set; } = NoSubErrorCodeAvailable;

        /// <summary>
        /// Optional error description, often NoDescriptionAvailable.
        /// </summary>
        public string Description => description;

        /// <summary>
        /// Adapter identifier of device that returned the error code.
        /// Equals to short.MinValue if used in connection with OpenConnection where adapter identifier is always zero.
        /// </summary>
        public IAdapter Adapter { get; }

        /// <summary>
        /// Overrided, compares only meaningful parts.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Equality covers Adapter, InnerException, Function, codes and both text fields; the
            // stack trace and Data are not compared.
            Rp1210Exception ex = obj as Rp1210Exception;
            if (ex == null)
            {
                return false;
            }

            // Two null adapters count as equal, while one null and one non-null do not.
            if ((Adapter == null && ex.Adapter != null) ||
                (Adapter != null && ex.Adapter == null))
            {
                return false;
            }
            if (Adapter != null)
            {
                if (!Adapter.Equals(ex.Adapter))
                {
                    return false;
                }
            }

            if ((InnerException == null && ex.InnerException != null) ||
                (InnerException != null && ex.InnerException == null))
            {
                return false;
            }
            if (InnerException != null)
            {
                // Inner exceptions are compared with their own Equals, which for most exception
                // types is reference equality.
                if (!InnerException.Equals(ex.InnerException))
                {
                    return false;
                }
            }

            return Function == ex.Function &&
                ErrorCode == ex.ErrorCode &&
                SubErrorCode == ex.SubErrorCode &&
                description == ex.description &&
                problem == ex.problem;
        }

        /// <summary>
        /// Overrided GetHashCode.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Uses only the fields that Equals also compares, so equal objects always have equal
            // hashes.
            return Function.GetHashCode() ^ ErrorCode.GetHashCode() ^ SubErrorCode.GetHashCode();
        }

        private void ExtractErrorInfo(IRp1210Connection rp1210)
        {
            // With no connection, SubErrorCode and the description keep their defaults.
            if (rp1210 == null)
            {
                return;
            }

            Exception lastException = null;
            Int16 rc = 0;
            try
            {
                int subErrorCode;
                string errorDescription;
                // Tries the extended lookup first because it also returns the vendor sub error
                // code; a non-zero return means the outputs are not used.
                rc = rp1210.GetLastErrorMsg((Int16)ErrorCode, out subErrorCode, out errorDescription);
                if (rc == 0)
                {
                    SubErrorCode = subErrorCode;
                    if (errorDescription != null)
                    {
                        description = errorDescription;
                    }
                }
            }
            catch (Exception ex)
            {
                lastException = ex;
            }
            // Falls back to the basic GetErrorMsg when the extended call threw or failed; in that
            // case SubErrorCode stays unset.
            if ((lastException != null) || (rc != 0))
            {
                try
                {
                    string errorDescription;
                    if ((rp1210.Rp1210.GetErrorMsg((Int16)ErrorCode, out errorDescription) == 0) && (errorDescription != null))
                    {
                        description = errorDescription;
                    }
                }
                catch (Exception ex)
                {
                    // A fallback failure is swallowed, so building the exception never throws
                    // because of the driver.
                    lastException = ex;
                }
            }

            // Only on the Uwa adapter and only when the extended lookup succeeded: the generic
            // text is put first and the detailed text follows in brackets, e.g. "Generic
            // (Detail)".
            if ((lastException == null) && (Adapter is Uwa) && (rc == 0))
            {
                string ceiTypeDesc;
                rc = rp1210.Rp1210.GetErrorMsg((Int16)ErrorCode, out ceiTypeDesc);
                // Skipped when both texts are the same, so the description is not repeated.
                if ((rc == 0) && (ceiTypeDesc != null) && (ceiTypeDesc != description))
                {
                    ceiTypeDesc += string.Format(" ({0})", description);
                    description = ceiTypeDesc;
                }
            }
        }
    }

    /// <summary>
    /// Thrown when INI file that should exist has not been installed.
    /// </summary>
    public class Rp1210IniFileNotFoundException : Exception, IRemediable
    {
        internal Rp1210IniFileNotFoundException(string filePath)
            : base("Unable to locate " + filePath)
        {
            // The path is kept as given and added to the message without quotes.
            FilePath = filePath;
        }

        /// <summary>
        /// The path to the missing INI file.
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// See <see cref="IRemediable.ProposedAction"/>.
        /// </summary>
        public string ProposedAction { get { return "Install RP1210 adapter software."; } }
    }
}
