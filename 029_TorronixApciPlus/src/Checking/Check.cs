using System;
using System.Runtime.CompilerServices;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Checking
{
    /// <summary>
    /// Contains methods useful for Design with Contract (DwC).
    /// </summary>
    internal static class Check
    {
        /// <summary>
        /// Checks that the <paramref name="assertion"/> evaluates to true. Can be used to check preconditions in
        /// the arguments of methods.
        /// </summary>
        /// <param name="log">The <see cref="BothLogs"/> used to log an <see cref="ArgumentException"/> if the check
        /// fails.</param>
        /// <param name="assertion">Condition that must be true.</param>
        /// <param name="inputParamName">Name of the input parameter that fails.</param>
        /// <param name="format">Description of the requirement.</param>
        /// <param name="args">Any additional arguments.</param>
        internal static void Require(BothLogs log, bool assertion, string inputParamName, string format, params object[] args)
        {
            // Every check in this class throws whatever log.Fatal returns, so the failure is
            // logged before the exception leaves the method. The message is built only on failure,
            // which keeps the passing path free of formatting work.
            if (!assertion)
            {
                // The format string goes through string.Format with the args, so a literal brace
                // in a requirement text must be doubled, or the formatting itself throws a
                // FormatException instead of the intended ArgumentException.
                throw log.Fatal(new ArgumentException(string.Format(format, args), inputParamName));
            }
        }

        /// <summary>
        /// Checks that the <paramref name="assertion"/> evaluates to true. Can be used to check postconditions in
        /// the arguments of methods.
        /// </summary>
        /// <param name="log">The <see cref="BothLogs"/> used to log an <see cref="InvalidOperationException"/> if the check
        /// fails.</param>
        /// <param name="assertion">Condition that must be true.</param>
        /// <param name="outputParamName">Name of the output parameter that fails.</param>
        /// <param name="format">Description of the requirement.</param>
        /// <param name="args">Any additional arguments.</param>
        internal static void Ensure(BothLogs log, bool assertion, string outputParamName, string format, params object[] args)
        {
            if (!assertion)
            {
                // The message starts with a fixed prefix naming the out parameter, and the
                // formatted requirement follows it. For example, outputParamName "count" and
                // format "must be {0}" with args 3 give "Out parameter invalid. Parameter name:
                // count. must be 3".
                throw log.Fatal(new InvalidOperationException($"Out parameter invalid. Parameter name: {outputParamName}. {string.Format(format, args)}"));
            }
        }

        /// <summary>
        /// Checks that the <paramref name="assertion"/> evaluates to true. Can be used to check postconditions for
        /// a return value.
        /// </summary>
        /// <param name="log">The <see cref="BothLogs"/> used to log an <see cref="InvalidOperationException"/> if the check
        /// fails.</param>
        /// <param name="assertion">Condition that must be true.</param>
        /// <param name="format">Description of the requirement.</param>
        /// <param name="args">Any additional arguments.</param>
        internal static void Ensure(BothLogs log, bool assertion, string format, params object[] args)
        {
            if (!assertion)
            {
                // The requirement text is nested inside a second string.Format, so only the outer
                // call sees "{0}". Any braces that survive the inner formatting stay literal.
                throw log.Fatal(new InvalidOperationException(string.Format("Return value invalid. {0}", string.Format(format, args))));
            }
        }

        /// <summary>
        /// Checks that the the boolean value that indicates equality between the <paramref name="initialValue"/>
        /// and the <paramref name="finalValue"/> is true. Can be used to check invariants on objects.
        /// </summary>
        /// <param name="log">The <see cref="BothLogs"/> used to log an <see cref="InvalidOperationException"/> if the check
        /// fails.</param>
        /// <remarks>
        /// To use the method, initialize a boolean value with equality by evaluating a condition on two objects,
        /// <paramref name="initialValue"/> and <paramref name="finalValue"/>, which are either the same (not changed) or equal
        /// in some (defined) way.
        /// </remarks>
        /// <param name="assertion">Boolean value that indicates equality between the two objects.</param>
        /// <param name="initialValue">The object at time of first creation.</param>
        /// <param name="finalValue">The object at time of program exit.</param>
        /// <param name="dataName">Name of the data object being checked.</param>
        internal static void Invariant(BothLogs log, bool assertion, object initialValue, object finalValue, string dataName)
        {
            if (!assertion)
            {
                // Both values are formatted with their ToString, so a null value prints as an
                // empty field.
                throw log.Fatal(new InvalidOperationException(string.Format("Unexpected value change for {0}. Initial value: {1}. Final value: {2}.",
                    dataName, initialValue, finalValue)));
            }
        }

        /// <summary>
        /// Checks that the boolean value <paramref name="assertion"/> is true. Can be used to check any of the other
        /// conditions used in DwC.
        /// </summary>
        /// <param name="log">The <see cref="BothLogs"/> used to log an <see cref="InvalidOperationException"/> if the check
        /// fails.</param>
        /// <param name="assertion">Condition that must be true.</param>
        /// <param name="format">Description of the requirement.</param>
        /// <param name="args">Any additional arguments.</param>
        internal static void Assert(BothLogs log, bool assertion, string format, params object[] args)
        {
            if (!assertion)
            {
                // Unlike Require, this throws InvalidOperationException with no parameter name, so
                // it suits conditions that are not tied to one argument.
                throw log.Fatal(new InvalidOperationException(string.Format(format, args)));
            }
        }

        /// <summary>
        /// Contains methods useful for DwC when checking for null.
        /// </summary>
        internal static class NotNull
        {
            /// <summary>
            /// Checks that the <paramref name="inputParam"/> isn't null. Can be used to check preconditions in
            /// the arguments of methods.
            /// </summary>
            /// <param name="log">The <see cref="BothLogs"/> used to log an <see cref="ArgumentNullException"/> if the check
            /// fails.</param>
            /// <param name="inputParam">The object being checked.</param>
            /// <param name="inputParamName">Name of the input parameter that fails.</param>
            internal static void Require(BothLogs log, object inputParam, [CallerArgumentExpression(nameof(inputParam))] string inputParamName = "")
            {
                if (inputParam == null)
                {
                    // Only null is rejected here. An empty string or an empty collection passes.
                    throw log.Fatal(new ArgumentNullException(inputParamName));
                }
            }

            /// <summary>
            /// Checks that the <paramref name="outputParam"/> isn't null. Can be used to check
            /// postconditions in the arguments of methods.
            /// </summary>
            /// <param name="log">The <see cref="BothLogs"/> used to log an <see cref="InvalidOperationException"/>
            /// if the check fails.</param>
            /// <param name="outputParam">The object being checked.</param>
            /// <param name="outputParamName">Name of the input parameter that fails.</param>
            internal static void Ensure(BothLogs log, object outputParam, string outputParamName)
            {
                if (outputParam == null)
                {
                    // This is the same null test as Require, but it reports an
                    // InvalidOperationException because the fault lies in what the method
                    // produced, not in what it was given.
                    throw log.Fatal(new InvalidOperationException($"Out parameter is null. Parameter name: {outputParamName}."));
                }
            }

            /// <summary>
            /// Checks that the <paramref name="returnValue"/> isn't null. Can be used to check postconditions for a
            /// return value.
            /// </summary>
            /// <param name="log">The <see cref="BothLogs"/> used to log an <see cref="InvalidOperationException"/>
            /// if the check fails.</param>
            /// <param name="returnValue">The object being checked.</param>
            internal static void Ensure(BothLogs log, object returnValue)
            {
                if (returnValue == null)
                {
                    throw log.Fatal(new InvalidOperationException("Return value is null."));
                }
            }

            /// <summary>
            /// Checks that the <paramref name="reference"/> isn't null. Can be used when any other
            /// methods from the <see cref="NotNull"/> class doesn't cover the use case.
            /// </summary>
            /// <param name="log">The <see cref="BothLogs"/> used to log an <see cref="InvalidOperationException"/>
            /// if the check fails.</param>
            /// <param name="reference">Reference being checked.</param>
            /// <param name="format">Description of the requirement.</param>
            /// <param name="args">Any additional arguments.</param>
            internal static void Assert(BothLogs log, object reference, string format, params object[] args)
            {
                if (reference == null)
                {
                    // This throws NullReferenceException rather than InvalidOperationException,
                    // which differs from the sibling Ensure methods, so callers that catch by type
                    // must allow for it.
                    throw log.Fatal(new NullReferenceException(string.Format(format, args)));
                }
            }
        }

        /// <summary>
        /// Contains methods useful for DwC when casting.
        /// </summary>
        internal class CastNotNull
        {
            /// <summary>
            /// Checks that the <paramref name="inputParam"/> isn't null. Can be used to check preconditions in
            /// the arguments of methods when checking that successful cast occurred.
            /// </summary>
            /// <param name="log">The <see cref="BothLogs"/> used to log an <see cref="ArgumentException"/> if the check
            /// fails.</param>
            /// <param name="inputParam">The object being checked.</param>
            /// <param name="typeName">Name of the class being casted to.</param>
            /// <param name="inputParamName">Name of the input parameter that fails.</param>
            internal static void Require(BothLogs log, object inputParam, string typeName, string inputParamName)
            {
                if (inputParam == null)
                {
                    // The caller must already have done an "as" cast; a null result is read as
                    // "wrong type". As a result, a null argument and an argument of the wrong type
                    // give the same message.
                    throw log.Fatal(new ArgumentException(string.Format("Parameter is not a {0}", typeName), inputParamName));
                }
            }
        }

        /// <summary>
        /// Contains methods useful for DwC when checking that an object is a certain type.
        /// </summary>
        internal class IsValidType
        {
            /// <summary>
            /// Checks that the <paramref name="inputParam"/> is of the correct type as defined by
            /// <paramref name="type"/>. Can be used to check preconditions in the arguments of methods.
            /// </summary>
            /// <param name="log">The <see cref="BothLogs"/> used to log an <see cref="ArgumentException"/> if the check
            /// fails.</param>
            /// <param name="inputParam">The object being checked.</param>
            /// <param name="type">The type that parameter must be.</param>
            /// <param name="inputParamName">Name of the input parameter that fails.</param>
            internal static void Require(BothLogs log, object inputParam, System.Type type, string inputParamName)
            {
                // An exact type match or a subclass passes. Implementing an interface does not
                // count as a match when the type is an interface. A null inputParam throws
                // NullReferenceException from GetType before anything is logged.
                if (inputParam.GetType() != type && !inputParam.GetType().IsSubclassOf(type))
                {
                    throw log.Fatal(new ArgumentException(string.Format("Parameter is not a {0}", type.Name), inputParamName));
                }
            }
        }

        /// <summary>
        /// Contains methods useful for DwC when checking that a value is within a certain range.
        /// </summary>
        internal static class InRange
        {
            /// <summary>
            /// Checks that the boolean value <paramref name="assertion"/> is true. Can be used to check preconditions
            /// in the arguments of methods.
            /// </summary>
            /// <param name="log">The <see cref="BothLogs"/> used to log an <see cref="ArgumentOutOfRangeException"/> if
            /// the check fails.</param>
            /// <param name="assertion">Condition that must be true.</param>
            /// <param name="inputParamName">Name of the input parameter that fails.</param>
            /// <param name="actualValue">The initial value of the object that is out of range.</param>
            /// <param name="format">Description of the requirement.</param>
            /// <param name="args">Any additional arguments.</param>
            internal static void Require(BothLogs log, bool assertion, string inputParamName, object actualValue, string format, params object[] args)
            {
                if (!assertion)
                {
                    // ArgumentOutOfRangeException carries actualValue itself, so the value appears
                    // in the exception message without being formatted into the text.
                    throw log.Fatal(new ArgumentOutOfRangeException(inputParamName, actualValue, string.Format(format, args)));
                }
            }

            /// <summary>
            /// Checks that the boolean value <paramref name="assertion"/> is true. Can be used to check postconditions
            /// in the arguments of methods.
            /// </summary>
            /// <param name="log">The <see cref="BothLogs"/> used to log an <see cref="InvalidOperationException"/> if the check
            /// fails.</param>
            /// <param name="assertion">Condition that must be true.</param>
            /// <param name="outputParamName">Name of the output parameter that fails.</param>
            /// <param name="actualValue">The final value of the object that is out of range.</param>
            /// <param name="format">Description of the requirement.</param>
            /// <param name="args">Any additional arguments.</param>
            internal static void Ensure(BothLogs log, bool assertion, string outputParamName, object actualValue, string format, params object[] args)
            {
                if (!assertion)
                {
                    // The requirement text comes first, followed by the parameter name and the
                    // actual value. A null actualValue prints as empty.
                    throw log.Fatal(new InvalidOperationException(string.Format("Out parameter is out of range. {0} Parameter name: {1}. Actual value was {2}.",
                        string.Format(format, args), outputParamName, actualValue)));
                }
            }

            /// <summary>
            /// Checks that the boolean value <paramref name="assertion"/> is true. Can be used to check postconditions
            /// for a return value.
            /// </summary>
            /// <param name="log">The <see cref="BothLogs"/> used to log an <see cref="InvalidOperationException"/> if the check
            /// fails.</param>
            /// <param name="assertion">Condition that must be true.</param>
            /// <param name="actualValue">The final value of the object that is out of range.</param>
            /// <param name="format">Description of the requirement.</param>
            /// <param name="args">Any additional arguments.</param>
            internal static void Ensure(BothLogs log, bool assertion, object actualValue, string format, params object[] args)
            {
                if (!assertion)
                {
                    // This is the same layout as the out-parameter variant, without a parameter
                    // name.
                    throw log.Fatal(new InvalidOperationException(string.Format("Return value is out of range. {0} Actual value was {1}.",
                        string.Format(format, args), actualValue)));
                }
            }
        }

        /// <summary>
        /// Contains methods useful for DwC when checking that a value is as expected or not.
        /// </summary>
        internal static class AsExpected
        {
            /// <summary>
            /// Checks that the boolean value <paramref name="assertion"/> is true. Can be used to check if a given
            /// value is as expected.
            /// </summary>
            /// <param name="log">The <see cref="BothLogs"/> used to log an <see cref="InvalidOperationException"/> if
            /// the check fails.</param>
            /// <param name="assertion">Condition that must be true.</param>
            /// <param name="expectedValue">Expected value of the object.</param>
            /// <param name="actualValue">The final value of the object.</param>
            /// <param name="format">Description of the requirement.</param>
            /// <param name="args">Any additional arguments.</param>
            internal static void Assert(BothLogs log, bool assertion, object expectedValue, object actualValue, string format, params object[] args)
            {
                if (!assertion)
                {
                    // The assertion is supplied by the caller. The expected and actual values are
                    // used only to build the message, and they are never compared here.
                    throw log.Fatal(new InvalidOperationException(string.Format("Unexpected value. {0} Expected value: {1}. Actual value: {2}.",
                        string.Format(format, args), expectedValue, actualValue)));
                }
            }
        }
    }
}
