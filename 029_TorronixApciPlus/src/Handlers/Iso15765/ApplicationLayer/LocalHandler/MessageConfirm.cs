/*
 * Holds the outcome reported for one network-layer message: its type, address information, result,
 * timestamp and any exception. Equality covers all five fields, so two confirms that differ only
 * in timestamp do not match.
 */
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;

internal class MessageConfirm
{
    public MessageConfirm(MessageType messageType, AI ai, Communication.Iso15765.NetworkLayer.Result result,
        uint timestamp, Exception? exception)
    {
        MessageType = messageType;
        Ai = ai;
        Result = result;
        Timestamp = timestamp;
        Exception = exception;
    }

    public MessageType MessageType { get; set; }
    public AI Ai { get; set; }

    public Communication.Iso15765.NetworkLayer.Result Result { get; set; }
    public uint Timestamp { get; set; }
    public Exception? Exception { get; set; }

    /// <summary>
    /// Exception is compared with Equals, so unless the exception type overrides it, two confirms
    /// match only when they carry the same exception instance or both carry null.
    /// </summary>
    public bool Equals(MessageConfirm? other)
    {
        if (other == null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        return Equals(other.MessageType, MessageType) &&
               other.Ai.Equals(Ai) &&
               Equals(other.Result, Result) &&
               other.Timestamp == Timestamp &&
               Equals(other.Exception, Exception);
    }

    public override bool Equals(object? obj)
    {
        if (obj == null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // The exact-type check means an instance of a subclass never equals a MessageConfirm.
        if (obj.GetType() != typeof(MessageConfirm))
        {
            return false;
        }

        return Equals((MessageConfirm)obj);
    }

    public override int GetHashCode()
    {
        // unchecked lets the multiply-and-xor overflow wrap instead of throwing; a null Exception
        // contributes 0.
        unchecked
        {
            int result = MessageType.GetHashCode();
            result = (result * 397) ^ Ai.GetHashCode();
            result = (result * 397) ^ Result.GetHashCode();
            result = (result * 397) ^ Timestamp.GetHashCode();
            result = (result * 397) ^ (Exception != null ? Exception.GetHashCode() : 0);

            return result;
        }
    }

    /// <summary>
    /// object.Equals handles null on either side before calling the overridden Equals, so two null
    /// operands compare equal.
    /// </summary>
    public static bool operator ==(MessageConfirm left, MessageConfirm right)
    {
        return Equals(left, right);
    }

    public static bool operator !=(MessageConfirm left, MessageConfirm right)
    {
        return !Equals(left, right);
    }
}
