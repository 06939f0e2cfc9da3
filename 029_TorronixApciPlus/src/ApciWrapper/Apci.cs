/*
 * Defines the data shapes and code tables exchanged with the native APCI layer. These are
 * sequential, 4-byte-packed structs and classes for marshalling, callback delegate signatures, and
 * enums for function ids, return codes, download steps and DSR reasons. Ten of the classes share
 * one pattern: private fields behind properties whose setters pass each value through
 * HashCodeHelper.Guard together with the cached hash, a field-by-field Equals, and a GetHashCode
 * that computes once and stores its result in storedHashCode. SaeJ1587Timing wraps a ComProps
 * value and converts it to and from a fixed 9-byte binary form. Many enum members are second names
 * for an existing value, so code using the ported layer's names gets the same numbers.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using Torronix.ApciPlus.Utilities;
using System.IO;

namespace Torronix.ApciPlus.ApciWrapper;

//! @cond Doxygen_Suppress
public static class Apci
{
	public const byte Mid172 = 172;

	public const byte CacheFramesizeStandard = 21;

	/// <summary>
	/// Sequential with Pack = 4: numberOfRetries sits at offset 0, followed by three padding bytes,
	/// then sendTimeout at 4 and receiveTimeout at 8, for 12 bytes in all. Reordering or retyping a
	/// field moves these offsets.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ComProps
	{
		public byte numberOfRetries;
		public uint sendTimeout;
		public uint receiveTimeout;
	};

	/// <summary>
	/// Two single-byte fields with no padding, 2 bytes in all; the nested CurrentDSRStatus class
	/// adds constants only and no instance data.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct ComStatus
	{
		public byte currentDsrStatus;
		public byte dsrHasBeenDown;

		/// <summary>
		/// Values of currentDsrStatus: 0 while the adapter's DSR is down, 1 while it is up.
		/// </summary>
		public static class CurrentDSRStatus
		{
			public const byte DSR_OFF = 0x00;
			public const byte DSR_ON = 0x01;
		}
	};

	/// <summary>
	/// Signature for a callback invoked from native code. The marshaller copies a fixed 255 bytes
	/// into message on every call, so the array length is always 255 whatever messageLength says. A
	/// delegate instance handed to native code must stay referenced from managed code for as long
	/// as native code may call it, or the garbage collector can reclaim it.
	/// </summary>
	public delegate void LogMsgCallbackDelegate(
		[MarshalAs(UnmanagedType.LPArray, SizeConst = 255)] byte[] message,
		byte messageLength,
		uint startTime,
		byte csOk);

	/// <summary>
	/// The native side passes a pointer to a null-terminated ANSI string, which the marshaller
	/// turns into a new managed string on each call.
	/// </summary>
	public delegate void LogUnexpectedErrorCallbackDelegate([MarshalAs(UnmanagedType.LPStr)] string message);

	/// <summary>
	/// Same shape as LogUnexpectedErrorCallbackDelegate but a distinct delegate type, so an
	/// instance of one cannot be passed where the other is expected.
	/// </summary>
	public delegate void LogInternalErrorCallbackDelegate([MarshalAs(UnmanagedType.LPStr)] string message);

	/// <summary>
	/// connectionEvent arrives as a raw byte and newClientId as a signed 16-bit value; no enum in
	/// this class gives names to the event values.
	/// </summary>
	public delegate void Rp1210ConnectionCallbackDelegate(
		byte connectionEvent,
		short newClientId);

	/// <summary>
	/// Two byte fields, 2 bytes with no padding. Both fields are plain bytes rather than enum
	/// types.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct CacheProperties
	{
		public byte uchMethod;
		public byte uchFrameSize;
	};

	/// <summary>
	/// Carries no StructLayout attribute; C# structs are sequential by default, and with an
	/// int-based enum followed by a uint the layout is 8 bytes either way. A zero-initialized
	/// instance has state Done.
	/// </summary>
	public struct Progress
	{
		public State state;
		public uint perThousandWorkDone;
	};

	/// <summary>
	/// Offsets under Pack = 4: the four bytes fill 0 to 3, ulNumberOfLog_X sits at 4, and
	/// uchReadingNumber sits at 8. Three trailing padding bytes bring the size to 12.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct VceMidStruct
	{
		public byte uchMID;
		public byte uchVersionHigh;
		public byte uchVersionLow;
		public byte uchType;
		public uint ulNumberOfLog_X;
		public byte uchReadingNumber;
	};

	/// <summary>
	/// Three bytes at offsets 0 to 2, one padding byte, then ulNumberOfData at 4, for 8 bytes in
	/// all.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct VceLogXStruct
	{
		public byte uchType;
		public byte uchLogIdLow;
		public byte uchLogIdHigh;
		public uint ulNumberOfData;
	};

	/// <summary>
	/// Plain mutable holder with public fields and no equality override, so two instances compare
	/// by reference. ComProvider is carried but never printed by ToString.
	/// </summary>
	public class ReasonForNoDsr
	{
		public NoDsrReason Reason;
		public uint ComProvider;
		public string ReasonText;

		/// <summary>
		/// Builds "Reason: &lt;enum name&gt;" and appends ", ReasonText: …" only when ReasonText is
		/// non-empty. For example, reason 3 with ReasonText null gives "Reason:
		/// ApciNoDsrReasonNoVehiclePower"; with ReasonText "x" it gives "Reason:
		/// ApciNoDsrReasonNoVehiclePower, ReasonText: x".
		/// </summary>
		public override string ToString()
		{
			// Reason 0 has two names, ApciNoDsrReasonKeyOff and IGNOFF, and Enum.ToString does not
			// promise which of two names sharing a value it returns, so either may appear.
			return $"Reason: {Reason}{GetReasonText()}";
		}

		private string GetReasonText()
		{
			// IsNullOrEmpty treats null and "" alike, so a ReasonText never assigned adds nothing
			// to the output.
			if (string.IsNullOrEmpty(ReasonText))
			{
				return string.Empty;
			}

			return $", ReasonText: {ReasonText}";
		}
	}

	/// <summary>
	/// Mutable wrapper around one ComProps value. The properties read and write its fields,
	/// comProps hands out a copy, and Serialize and Deserialize convert it to and from a 9-byte
	/// form.
	/// </summary>
	public class SaeJ1587Timing
	{
		/// <summary>
		/// ComProps is a struct, so this field holds the three values themselves, and assigning it
		/// copies all of them.
		/// </summary>
		private ComProps timing;

		/// <summary>
		/// Stores the three values as given, with no range checks; zero retries or zero timeouts
		/// are accepted.
		/// </summary>
		public SaeJ1587Timing(byte numberOfRetries, uint sendTimeout, uint receiveTimeout)
		{
			timing.numberOfRetries = numberOfRetries;
			timing.sendTimeout = sendTimeout;
			timing.receiveTimeout = receiveTimeout;
		}

		/// <summary>
		/// Copies the struct value, so later changes to either instance do not show in the other. A
		/// null argument throws NullReferenceException when its field is read.
		/// </summary>
		public SaeJ1587Timing(SaeJ1587Timing saeJ1587Timing)
		{
			timing = saeJ1587Timing.timing;
		}

		/// <summary>
		/// Each property reads or writes the matching field of timing in place. This compiles and
		/// takes effect only because timing is a field; through a property returning the struct,
		/// the write would hit a copy and be rejected.
		/// </summary>
		public uint SendTimeout
		{
			get => timing.sendTimeout;
			set => timing.sendTimeout = value;
		}

		public uint ReceiveTimeout
		{
			get => timing.receiveTimeout;
			set => timing.receiveTimeout = value;
		}

		public byte NumberOfRetries
		{
			get => timing.numberOfRetries;
			set => timing.numberOfRetries = value;
		}

		/// <summary>
		/// Returns a copy of the struct, so changing fields on the result leaves this instance
		/// unchanged.
		/// </summary>
		internal ComProps comProps => timing;

		/// <summary>
		/// Created once and returned on every read, with 2 retries and 1000 for both timeouts. The
		/// properties have setters, so a change made through Default is seen by every later reader;
		/// the copy constructor gives an independent instance.
		/// </summary>
		public static SaeJ1587Timing Default { get; } = new SaeJ1587Timing(2, 1000, 1000);

		/// <summary>
		/// Writes the fields little-endian in the order retries, send timeout, receive timeout: 1 +
		/// 4 + 4 = 9 bytes. For Default the result is 02 E8 03 00 00 E8 03 00 00, since 1000 is
		/// 0x3E8.
		/// </summary>
		public byte[] Serialize()
		{
			using var memStream = new MemoryStream();
			// The encoding only affects strings and chars, and none are written here, so the bytes
			// are the same for any encoding.
			using var binWriter = new BinaryWriter(memStream, Encoding.UTF8);
			
			binWriter.Write(NumberOfRetries);
			binWriter.Write(SendTimeout);
			binWriter.Write(ReceiveTimeout);

			// ToArray copies only the bytes written, not the stream's spare capacity, so the
			// result has exactly 9 bytes.
			return memStream.ToArray();
		}

		/// <summary>
		/// Reads the fields back in the order Serialize wrote them. data must hold at least 9 bytes
		/// or BinaryReader throws EndOfStreamException, and any bytes after the ninth are ignored.
		/// A null array makes the MemoryStream constructor throw ArgumentNullException.
		/// </summary>
		public static SaeJ1587Timing Deserialize(byte[] data)
		{
			using var memStream = new MemoryStream(data);
			using var binReader = new BinaryReader(memStream, Encoding.UTF8);

			var numberOfRetries = binReader.ReadByte();
			var sendTimeout = binReader.ReadUInt32();
			var receiveTimeout = binReader.ReadUInt32();

			return new SaeJ1587Timing(numberOfRetries, sendTimeout, receiveTimeout);
		}
	}


	/// <summary>
	/// Value-compared record with a cached hash. == is not overloaded in this class, so a == b
	/// compares references, while Equals compares all four fields.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public sealed class Fingerprint : IEquatable<Fingerprint>
	{
		/// <summary>
		/// ByValTStr with SizeConst 8 makes the string an inline 8-character buffer when
		/// marshalled. The terminator takes one slot, so a longer string is truncated on the way to
		/// native memory.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
		private string value = null!;

		private byte year;
		private byte month;
		private byte day;

		/// <summary>
		/// Null until GetHashCode first runs, then holds the cached hash. Each setter hands it to
		/// HashCodeHelper.Guard, so Guard receives whether this instance has already been hashed.
		/// It takes no part in Equals.
		/// </summary>
		private int? storedHashCode;

		public string Value
		{
			get => value;
			// this.value is the field and value the setter argument; what Guard returns is what
			// gets stored.
			set => this.value = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte Year
		{
			get => year;
			set => year = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte Month
		{
			get => month;
			set => month = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte Day
		{
			get => day;
			set => day = HashCodeHelper.Guard(storedHashCode, value);
		}

		/// <summary>
		/// Checks for null first, then takes a reference shortcut, then compares Value with ordinal
		/// string equality plus the three date bytes. Two instances with equal fields are equal
		/// even when only one has a cached hash.
		/// </summary>
		public bool Equals(Fingerprint? other)
		{
			if (other is null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return value == other.value && year == other.year && month == other.month && day == other.day;
		}

		/// <summary>
		/// Delegates to the typed Equals only when obj is a Fingerprint; the class is sealed, so no
		/// subclass can change this.
		/// </summary>
		public override bool Equals(object? obj)
		{
			return obj is Fingerprint other && Equals(other);
		}

		public override int GetHashCode()
		{
			// The ??= runs HashCode.Combine once and stores the result, so the first call fixes
			// the value returned later. HashCode is seeded per process, so these numbers differ
			// between runs and are not meant to be stored or compared across processes.
			return storedHashCode ??= HashCode.Combine(value, year, month, day);
		}
	}

	/// <summary>
	/// Progress snapshot of ten fields, all of which take part in Equals and the hash. stepType
	/// here is a raw byte, not the StepType enum declared below, so comparisons work on the numeric
	/// value.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public sealed class ProgressStruct : IEquatable<ProgressStruct>
	{
		private uint stepCount;
		private uint noOfSteps;
		private byte stepType;
		private byte stepTypeCount;
		private byte noOfStepType;
		private byte stepTypeId;
		private byte retry;
		private uint baudrate;

		private byte percentWorkDone;
		private uint perThousandWorkDone;

		private int? storedHashCode;

		public uint StepCount
		{
			get => stepCount;
			// Every setter in this class follows the Fingerprint pattern: the new value passes
			// through HashCodeHelper.Guard with the cached hash before it is stored.
			set => stepCount = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint NoOfSteps
		{
			get => noOfSteps;
			set => noOfSteps = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte StepType
		{
			get => stepType;
			set => stepType = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte StepTypeCount
		{
			get => stepTypeCount;
			set => stepTypeCount = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte NoOfStepType
		{
			get => noOfStepType;
			set => noOfStepType = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte StepTypeId
		{
			get => stepTypeId;
			set => stepTypeId = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte Retry
		{
			get => retry;
			set => retry = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint Baudrate
		{
			get => baudrate;
			set => baudrate = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte PercentWorkDone
		{
			get => percentWorkDone;
			set => percentWorkDone = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint PerThousandWorkDone
		{
			get => perThousandWorkDone;
			set => perThousandWorkDone = HashCodeHelper.Guard(storedHashCode, value);
		}

		/// <summary>
		/// Calls the static object.Equals(object, object). It returns true when both sides are the
		/// same reference or both null, false when exactly one is null, and otherwise calls the
		/// Equals(object) override, which reaches the typed Equals.
		/// </summary>
		public static bool operator ==(ProgressStruct left, ProgressStruct right)
		{
			return Equals(left, right);
		}

		/// <summary>
		/// Negation of the same call, so null != null is false and null != instance is true.
		/// </summary>
		public static bool operator !=(ProgressStruct left, ProgressStruct right)
		{
			return !Equals(left, right);
		}

		public bool Equals(ProgressStruct? other)
		{
			// other == null goes through the overloaded operator above and ends in
			// object.Equals(other, null). That returns true only when other is null and otherwise
			// returns false without calling back into this method.
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// Compares all ten fields in declaration order; && stops at the first mismatch.
			return stepCount == other.stepCount &&
			       noOfSteps == other.noOfSteps &&
			       stepType == other.stepType &&
			       stepTypeCount == other.stepTypeCount &&
			       noOfStepType == other.noOfStepType &&
			       stepTypeId == other.stepTypeId &&
			       retry == other.retry &&
			       baudrate == other.baudrate &&
			       percentWorkDone == other.percentWorkDone &&
			       perThousandWorkDone == other.perThousandWorkDone;
		}

		public override bool Equals(object? obj)
		{
			return obj is ProgressStruct other && Equals(other);
		}

		public override int GetHashCode()
		{
			// HashCode.Combine accepts at most eight values, so the ten fields are added one by
			// one through a HashCode instance, in the same order Equals uses.
			int CreateHashCode()
			{
				var hashCode = new HashCode();
				hashCode.Add(stepCount);
				hashCode.Add(noOfSteps);
				hashCode.Add(stepType);
				hashCode.Add(stepTypeCount);
				hashCode.Add(noOfStepType);
				hashCode.Add(stepTypeId);
				hashCode.Add(retry);
				hashCode.Add(baudrate);
				hashCode.Add(percentWorkDone);
				hashCode.Add(perThousandWorkDone);
				return hashCode.ToHashCode();
			}

			// Computed on the first call only; field changes made after that do not alter the
			// value returned.
			return storedHashCode ??= CreateHashCode();
		}
	}

	/// <summary>
	/// Same equality and hash-caching pattern as ProgressStruct, over four byte fields and one
	/// uint.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public sealed class StatsFailureStruct : IEquatable<StatsFailureStruct> // FlashingStatistics
	{
		private byte reason;
		private byte stepType;
		private byte stepTypeId;
		private byte lastSentCommand;
		private uint lastSentByteChunkAddress;

		private int? storedHashCode;

		public byte Reason
		{
			get => reason;
			set => reason = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte StepType
		{
			get => stepType;
			set => stepType = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte StepTypeId
		{
			get => stepTypeId;
			set => stepTypeId = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte LastSentCommand
		{
			get => lastSentCommand;
			set => lastSentCommand = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint LastSentByteChunkAddress
		{
			get => lastSentByteChunkAddress;
			set => lastSentByteChunkAddress = HashCodeHelper.Guard(storedHashCode, value);
		}

		public static bool operator ==(StatsFailureStruct left, StatsFailureStruct right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(StatsFailureStruct left, StatsFailureStruct right)
		{
			return !Equals(left, right);
		}

		/// <summary>
		/// Uses "is null", which bypasses the overloaded == operator; ProgressStruct and
		/// StatsTotalStruct write == null and reach the same result through object.Equals.
		/// </summary>
		public bool Equals(StatsFailureStruct? other)
		{
			if (other is null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return reason == other.reason &&
			       stepType == other.stepType &&
			       stepTypeId == other.stepTypeId &&
			       lastSentCommand == other.lastSentCommand &&
			       lastSentByteChunkAddress == other.lastSentByteChunkAddress;
		}

		public override bool Equals(object? obj)
		{
			return obj is StatsFailureStruct other && Equals(other);
		}

		public override int GetHashCode()
		{
			// Five values fit within HashCode.Combine's eight-argument limit, so the hash is built
			// in one call and then cached.
			return storedHashCode ??= HashCode.Combine(reason, stepType, stepTypeId, lastSentCommand, lastSentByteChunkAddress);
		}
	}

	/// <summary>
	/// Three uint counters under the same equality and hash-caching pattern.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public sealed class StatsTotalStruct : IEquatable<StatsTotalStruct> // FlashingStatistics
	{
		private uint noOfMsgsSent;
		private uint noOfResends;
		private uint time;

		private int? storedHashCode;

		public uint NoOfMsgsSent
		{
			get => noOfMsgsSent;
			set => noOfMsgsSent = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint NoOfResends
		{
			get => noOfResends;
			set => noOfResends = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint Time
		{
			get => time;
			set => time = HashCodeHelper.Guard(storedHashCode, value);
		}

		public static bool operator ==(StatsTotalStruct left, StatsTotalStruct right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(StatsTotalStruct left, StatsTotalStruct right)
		{
			return !Equals(left, right);
		}

		public bool Equals(StatsTotalStruct? other)
		{
			// As in ProgressStruct, this null test runs through the overloaded == operator and
			// object.Equals(other, null).
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return noOfMsgsSent == other.noOfMsgsSent &&
			       noOfResends == other.noOfResends &&
			       time == other.time;
		}

		public override bool Equals(object? obj)
		{
			return obj is StatsTotalStruct other && Equals(other);
		}

		public override int GetHashCode()
		{
			return storedHashCode ??= HashCode.Combine(noOfMsgsSent, noOfResends, time);
		}
	}

	/// <summary>
	/// Seven uint values; seven still fit one HashCode.Combine call, so GetHashCode needs no
	/// builder.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public sealed class StatsDswStruct : IEquatable<StatsDswStruct> // FlashingStatistics
	{
		private uint noOfBytesToWrite;
		private uint noOfBytesWritten;
		private uint baudrate;
		private uint noOfMsgsSent;
		private uint noOfResends;
		private uint writeTime;
		private uint flashChecksumCalculationTime;

		private int? storedHashCode;

		public uint NoOfBytesToWrite
		{
			get => noOfBytesToWrite;
			set => noOfBytesToWrite = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint NoOfBytesWritten
		{
			get => noOfBytesWritten;
			set => noOfBytesWritten = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint Baudrate
		{
			get => baudrate;
			set => baudrate = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint NoOfMsgsSent
		{
			get => noOfMsgsSent;
			set => noOfMsgsSent = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint NoOfResends
		{
			get => noOfResends;
			set => noOfResends = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint WriteTime
		{
			get => writeTime;
			set => writeTime = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint FlashChecksumCalculationTime
		{
			get => flashChecksumCalculationTime;
			set => flashChecksumCalculationTime = HashCodeHelper.Guard(storedHashCode, value);
		}

		public static bool operator ==(StatsDswStruct left, StatsDswStruct right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(StatsDswStruct left, StatsDswStruct right)
		{
			return !Equals(left, right);
		}

		public bool Equals(StatsDswStruct? other)
		{
			if (other is null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return noOfBytesToWrite == other.noOfBytesToWrite &&
			       noOfBytesWritten == other.noOfBytesWritten &&
			       baudrate == other.baudrate &&
			       noOfMsgsSent == other.noOfMsgsSent &&
			       noOfResends == other.noOfResends &&
			       writeTime == other.writeTime &&
			       flashChecksumCalculationTime == other.flashChecksumCalculationTime;
		}

		public override bool Equals(object? obj)
		{
			return obj is StatsDswStruct other && Equals(other);
		}

		public override int GetHashCode()
		{
			return storedHashCode ??= HashCode.Combine(noOfBytesToWrite, noOfBytesWritten, baudrate, noOfMsgsSent, noOfResends, writeTime, flashChecksumCalculationTime);
		}
	}

	/// <summary>
	/// Nine uint values. The backing fields here are declared public, while the properties expose
	/// the same values through Guard.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public sealed class StatsMswStruct : IEquatable<StatsMswStruct> // FlashingStatistics
	{
		public uint noOfBytesToWrite;
		public uint noOfBytesWritten;
		public uint baudrate;
		public uint noOfMsgsSent;
		public uint noOfResends;
		public uint flashEraseTime;
		public uint writeTime;
		public uint flashChecksumCalculationTime;
		public uint flashRestartTime;

		private int? storedHashCode;

		public uint NoOfBytesToWrite
		{
			get => noOfBytesToWrite;
			set => noOfBytesToWrite = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint NoOfBytesWritten
		{
			get => noOfBytesWritten;
			set => noOfBytesWritten = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint Baudrate
		{
			get => baudrate;
			set => baudrate = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint NoOfMsgsSent
		{
			get => noOfMsgsSent;
			set => noOfMsgsSent = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint NoOfResends
		{
			get => noOfResends;
			set => noOfResends = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint FlashEraseTime
		{
			get => flashEraseTime;
			set => flashEraseTime = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint WriteTime
		{
			get => writeTime;
			set => writeTime = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint FlashChecksumCalculationTime
		{
			get => flashChecksumCalculationTime;
			set => flashChecksumCalculationTime = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint FlashRestartTime
		{
			get => flashRestartTime;
			set => flashRestartTime = HashCodeHelper.Guard(storedHashCode, value);
		}

		public static bool operator ==(StatsMswStruct left, StatsMswStruct right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(StatsMswStruct left, StatsMswStruct right)
		{
			return !Equals(left, right);
		}

		public bool Equals(StatsMswStruct? other)
		{
			if (other is null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return noOfBytesToWrite == other.noOfBytesToWrite &&
			       noOfBytesWritten == other.noOfBytesWritten &&
			       baudrate == other.baudrate &&
			       noOfMsgsSent == other.noOfMsgsSent &&
			       noOfResends == other.noOfResends &&
			       flashEraseTime == other.flashEraseTime &&
			       writeTime == other.writeTime &&
			       flashChecksumCalculationTime == other.flashChecksumCalculationTime &&
			       flashRestartTime == other.flashRestartTime;
		}

		public override bool Equals(object? obj)
		{
			return obj is StatsMswStruct other && Equals(other);
		}

		public override int GetHashCode()
		{
			// Nine values exceed HashCode.Combine's limit of eight, so a HashCode instance is
			// filled field by field.
			int CreateHashCode()
			{
				var hashCode = new HashCode();
				hashCode.Add(noOfBytesToWrite);
				hashCode.Add(noOfBytesWritten);
				hashCode.Add(baudrate);
				hashCode.Add(noOfMsgsSent);
				hashCode.Add(noOfResends);
				hashCode.Add(flashEraseTime);
				hashCode.Add(writeTime);
				hashCode.Add(flashChecksumCalculationTime);
				hashCode.Add(flashRestartTime);
				return hashCode.ToHashCode();
			}

			return storedHashCode ??= CreateHashCode();
		}
	}

	/// <summary>
	/// Six uint values, hashed with a single HashCode.Combine call and cached like the other Stats
	/// classes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public sealed class StatsDstStruct : IEquatable<StatsDstStruct> // FlashingStatistics
	{
		private uint noOfBytesToWrite;
		private uint noOfBytesWritten;
		private uint baudrate;
		private uint noOfMsgsSent;
		private uint noOfResends;
		private uint time;

		private int? storedHashCode;

		public uint NoOfBytesToWrite
		{
			get => noOfBytesToWrite;
			set => noOfBytesToWrite = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint NoOfBytesWritten
		{
			get => noOfBytesWritten;
			set => noOfBytesWritten = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint Baudrate
		{
			get => baudrate;
			set => baudrate = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint NoOfMsgsSent
		{
			get => noOfMsgsSent;
			set => noOfMsgsSent = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint NoOfResends
		{
			get => noOfResends;
			set => noOfResends = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint Time
		{
			get => time;
			set => time = HashCodeHelper.Guard(storedHashCode, value);
		}

		public static bool operator ==(StatsDstStruct left, StatsDstStruct right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(StatsDstStruct left, StatsDstStruct right)
		{
			return !Equals(left, right);
		}

		public bool Equals(StatsDstStruct? other)
		{
			if (other is null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return noOfBytesToWrite == other.noOfBytesToWrite &&
			       noOfBytesWritten == other.noOfBytesWritten &&
			       baudrate == other.baudrate &&
			       noOfMsgsSent == other.noOfMsgsSent &&
			       noOfResends == other.noOfResends &&
			       time == other.time;
		}

		public override bool Equals(object? obj)
		{
			return obj is StatsDstStruct other && Equals(other);
		}

		public override int GetHashCode()
		{
			return storedHashCode ??= HashCode.Combine(noOfBytesToWrite, noOfBytesWritten, baudrate, noOfMsgsSent, noOfResends, time);
		}
	}

	/// <summary>
	/// A byte cswNo followed by eight uint values. cswNo takes part in Equals, so two instances
	/// that differ only in cswNo are not equal.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public sealed class StatsCswStruct : IEquatable<StatsCswStruct> // FlashingStatistics
	{
		private byte cswNo;
		private uint noOfBytesToWrite;
		private uint noOfBytesWritten;
		private uint baudrate;
		private uint noOfMsgsSent;
		private uint noOfResends;
		private uint flashEraseTime;
		private uint writeTime;
		private uint flashChecksumCalculationTime;

		private int? storedHashCode;

		public byte CswNo
		{
			get => cswNo;
			set => cswNo = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint NoOfBytesToWrite
		{
			get => noOfBytesToWrite;
			set => noOfBytesToWrite = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint NoOfBytesWritten
		{
			get => noOfBytesWritten;
			set => noOfBytesWritten = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint Baudrate
		{
			get => baudrate;
			set => baudrate = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint NoOfMsgsSent
		{
			get => noOfMsgsSent;
			set => noOfMsgsSent = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint NoOfResends
		{
			get => noOfResends;
			set => noOfResends = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint FlashEraseTime
		{
			get => flashEraseTime;
			set => flashEraseTime = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint WriteTime
		{
			get => writeTime;
			set => writeTime = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint FlashChecksumCalculationTime
		{
			get => flashChecksumCalculationTime;
			set => flashChecksumCalculationTime = HashCodeHelper.Guard(storedHashCode, value);
		}

		public static bool operator ==(StatsCswStruct left, StatsCswStruct right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(StatsCswStruct left, StatsCswStruct right)
		{
			return !Equals(left, right);
		}

		public bool Equals(StatsCswStruct? other)
		{
			if (other is null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// cswNo is compared first, so records for different cswNo values fail on the first
			// comparison.
			return cswNo == other.cswNo &&
			       noOfBytesToWrite == other.noOfBytesToWrite &&
			       noOfBytesWritten == other.noOfBytesWritten &&
			       baudrate == other.baudrate &&
			       noOfMsgsSent == other.noOfMsgsSent &&
			       noOfResends == other.noOfResends &&
			       flashEraseTime == other.flashEraseTime &&
			       writeTime == other.writeTime &&
			       flashChecksumCalculationTime == other.flashChecksumCalculationTime;
		}

		public override bool Equals(object? obj)
		{
			return obj is StatsCswStruct other && Equals(other);
		}

		public override int GetHashCode()
		{
			// Nine values, so the builder form is used as in StatsMswStruct.
			int CreateHashCode()
			{
				var hashCode = new HashCode();
				hashCode.Add(cswNo);
				hashCode.Add(noOfBytesToWrite);
				hashCode.Add(noOfBytesWritten);
				hashCode.Add(baudrate);
				hashCode.Add(noOfMsgsSent);
				hashCode.Add(noOfResends);
				hashCode.Add(flashEraseTime);
				hashCode.Add(writeTime);
				hashCode.Add(flashChecksumCalculationTime);
				return hashCode.ToHashCode();
			}

			return storedHashCode ??= CreateHashCode();
		}
	}

	/// <summary>
	/// Pairs a monitored time with a 256-entry uint array. With ByValArray SizeConst 256 the array
	/// is marshalled inline as 256 values, and a new instance starts with a zeroed 256-element
	/// array.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public sealed class MidMonitorStruct : IEquatable<MidMonitorStruct>
	{
		private uint ulMonitoredTime;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		private uint[] ulMIDMessageCount = new uint[256];

		private int? storedHashCode;

		public uint UlMonitoredTime
		{
			get => ulMonitoredTime;
			set => ulMonitoredTime = HashCodeHelper.Guard(storedHashCode, value);
		}

		public uint[] UlMIDMessageCount
		{
			get => ulMIDMessageCount;
			set => ulMIDMessageCount = HashCodeHelper.Guard(storedHashCode, value);
		}

		public static bool operator ==(MidMonitorStruct left, MidMonitorStruct right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(MidMonitorStruct left, MidMonitorStruct right)
		{
			return !Equals(left, right);
		}

		public bool Equals(MidMonitorStruct? other)
		{
			if (other is null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// Array contents are compared element by element through spans. Two instances holding
			// separate arrays with the same counts are equal, and arrays of different lengths
			// compare unequal.
			return ulMonitoredTime == other.ulMonitoredTime && ulMIDMessageCount.AsSpan().SequenceEqual(other.ulMIDMessageCount);
		}

		public override bool Equals(object? obj)
		{
			return obj is MidMonitorStruct other && Equals(other);
		}

		public override int GetHashCode()
		{
			// The array enters the hash through GetListHashCode called on its span, combined with
			// the time; as elsewhere, the result is cached after the first call.
			return storedHashCode ??= HashCode.Combine(ulMonitoredTime, ulMIDMessageCount.AsSpan().GetListHashCode());
		}
	}

	/// <summary>
	/// Public fields and no Equals override, so instances compare by reference. When the marshaller
	/// fills an instance from native memory, each ByValArray field becomes a new 6-element uint
	/// array, and each ByValTStr field is read from a 9-character inline buffer.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public class PackageInfo
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
		public string version = null!;

		public byte mid;
		public byte mswIncluded;
		public byte diagnosticConnectorProgrammable;
		public uint mswMaxMessageLength;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
		public string ecuPartNumber = null!;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
		public string mswPartNumber = null!;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
		public string dst1PartNumber = null!;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
		public uint[] supportedDswBaudrates = null!;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
		public uint[] supportedMswBaudrates = null!;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
		public uint[] supportedDstBaudrates = null!;
	}

	/// <summary>
	/// Identification record with seventeen fields, all part of Equals and the hash. Strings are
	/// compared with ordinal ==, so a difference in case or trailing spaces makes two records
	/// unequal.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public sealed class MidInfo : IEquatable<MidInfo>
	{
		private byte mid;

		/// <summary>
		/// ByValTStr sizes differ by field: 21 for part and serial numbers, 4 for issues, 6 for
		/// make, and 254 and 256 for the two raw blocks. Each holds one character fewer than its
		/// size once the terminator is counted.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
		private string hwPartNumber = null!;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
		private string hwIssue = null!;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
		private string swPartNumber = null!;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
		private string swIssue = null!;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
		private string make = null!;

		private byte architecture;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
		private string serialNumber = null!;

		private byte year;
		private byte month;
		private byte day;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
		private string ds1PartNumber = null!;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
		private string ds1Issue = null!;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
		private string ds2PartNumber = null!;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
		private string ds2Issue = null!;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 254)]
		private string rawHwInfo = null!;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
		private string rawSwInfo = null!;

		/// <summary>
		/// Cached hash, in the same role as Fingerprint.storedHashCode.
		/// </summary>
		private int? storedHashCode;

		public byte Mid
		{
			get => mid;
			set => mid = HashCodeHelper.Guard(storedHashCode, value);
		}

		public string HwPartNumber
		{
			get => hwPartNumber;
			set => hwPartNumber = HashCodeHelper.Guard(storedHashCode, value);
		}

		public string HwIssue
		{
			get => hwIssue;
			set => hwIssue = HashCodeHelper.Guard(storedHashCode, value);
		}

		public string SwPartNumber
		{
			get => swPartNumber;
			set => swPartNumber = HashCodeHelper.Guard(storedHashCode, value);
		}

		public string SwIssue
		{
			get => swIssue;
			set => swIssue = HashCodeHelper.Guard(storedHashCode, value);
		}

		public string Make
		{
			get => make;
			set => make = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte Architecture
		{
			get => architecture;
			set => architecture = HashCodeHelper.Guard(storedHashCode, value);
		}

		public string SerialNumber
		{
			get => serialNumber;
			set => serialNumber = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte Year
		{
			get => year;
			set => year = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte Month
		{
			get => month;
			set => month = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte Day
		{
			get => day;
			set => day = HashCodeHelper.Guard(storedHashCode, value);
		}

		public string Ds1PartNumber
		{
			get => ds1PartNumber;
			set => ds1PartNumber = HashCodeHelper.Guard(storedHashCode, value);
		}

		public string Ds1Issue
		{
			get => ds1Issue;
			set => ds1Issue = HashCodeHelper.Guard(storedHashCode, value);
		}

		public string Ds2PartNumber
		{
			get => ds2PartNumber;
			set => ds2PartNumber = HashCodeHelper.Guard(storedHashCode, value);
		}

		public string Ds2Issue
		{
			get => ds2Issue;
			set => ds2Issue = HashCodeHelper.Guard(storedHashCode, value);
		}

		public string RawHwInfo
		{
			get => rawHwInfo;
			set => rawHwInfo = HashCodeHelper.Guard(storedHashCode, value);
		}

		public string RawSwInfo
		{
			get => rawSwInfo;
			set => rawSwInfo = HashCodeHelper.Guard(storedHashCode, value);
		}

		public static bool operator ==(MidInfo left, MidInfo right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(MidInfo left, MidInfo right)
		{
			return !Equals(left, right);
		}

		public bool Equals(MidInfo? other)
		{
			if (other is null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// Seventeen comparisons in declaration order; a null string field equals only a null
			// in the same field of the other record.
			return mid == other.mid &&
			       hwPartNumber == other.hwPartNumber &&
			       hwIssue == other.hwIssue &&
			       swPartNumber == other.swPartNumber &&
			       swIssue == other.swIssue &&
			       make == other.make &&
			       architecture == other.architecture &&
			       serialNumber == other.serialNumber &&
			       year == other.year &&
			       month == other.month &&
			       day == other.day &&
			       ds1PartNumber == other.ds1PartNumber &&
			       ds1Issue == other.ds1Issue &&
			       ds2PartNumber == other.ds2PartNumber &&
			       ds2Issue == other.ds2Issue &&
			       rawHwInfo == other.rawHwInfo &&
			       rawSwInfo == other.rawSwInfo;
		}

		public override bool Equals(object? obj)
		{
			return obj is MidInfo other && Equals(other);
		}

		public override int GetHashCode()
		{
			// The local function returns int, which ??= stores in storedHashCode.
			int CreateHashCode()
			{
				var hashCode = new HashCode();
				hashCode.Add(mid);
				hashCode.Add(hwPartNumber);
				hashCode.Add(hwIssue);
				hashCode.Add(swPartNumber);
				hashCode.Add(swIssue);
				hashCode.Add(make);
				hashCode.Add(architecture);
				hashCode.Add(serialNumber);
				hashCode.Add(year);
				hashCode.Add(month);
				hashCode.Add(day);
				hashCode.Add(ds1PartNumber);
				hashCode.Add(ds1Issue);
				hashCode.Add(ds2PartNumber);
				hashCode.Add(ds2Issue);
				hashCode.Add(rawHwInfo);
				hashCode.Add(rawSwInfo);
				return hashCode.ToHashCode();
			}

			return storedHashCode ??= CreateHashCode();
		}
	}

	/// <summary>
	/// Fault record of twenty-three fields: type, identifier, fmi, flag and counter bytes,
	/// firstTime and lastTime as doubles, first* and last* date and time bytes, make, architecture,
	/// and a 248-byte diagnosticInfo buffer with a separate diagnosticInfoLength byte.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public sealed class FaultCode : IEquatable<FaultCode>
	{
		private byte type;
		/// <summary>
		/// The only signed 16-bit field here; the other integer fields are bytes.
		/// </summary>
		private short identifier;
		private byte fmi;
		private byte countIncluded;
		private byte counter;
		private byte active;
		private byte timesIncluded;
		private double firstTime;
		private double lastTime;
		private byte firstYear;
		private byte firstMonth;
		private byte firstDay;
		private byte firstHour;
		private byte firstMinute;
		private byte lastYear;
		private byte lastMonth;
		private byte lastDay;
		private byte lastHour;
		private byte lastMinute;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
		private string make = null!;

		private byte architecture;
		private byte diagnosticInfoLength;

		/// <summary>
		/// With ByValArray SizeConst 248, the marshaller reads exactly 248 bytes into a new array;
		/// diagnosticInfoLength is a separate field and does not shorten the array.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 248)]
		private byte[] diagnosticInfo = null!;

		/// <summary>
		/// Cached hash, in the same role as Fingerprint.storedHashCode.
		/// </summary>
		private int? storedHashCode;

		public byte Type
		{
			get => type;
			set => type = HashCodeHelper.Guard(storedHashCode, value);
		}

		public short Identifier
		{
			get => identifier;
			set => identifier = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte Fmi
		{
			get => fmi;
			set => fmi = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte CountIncluded
		{
			get => countIncluded;
			set => countIncluded = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte Counter
		{
			get => counter;
			set => counter = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte Active
		{
			get => active;
			set => active = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte TimesIncluded
		{
			get => timesIncluded;
			set => timesIncluded = HashCodeHelper.Guard(storedHashCode, value);
		}

		public double FirstTime
		{
			get => firstTime;
			set => firstTime = HashCodeHelper.Guard(storedHashCode, value);
		}

		public double LastTime
		{
			get => lastTime;
			set => lastTime = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte FirstYear
		{
			get => firstYear;
			set => firstYear = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte FirstMonth
		{
			get => firstMonth;
			set => firstMonth = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte FirstDay
		{
			get => firstDay;
			set => firstDay = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte FirstHour
		{
			get => firstHour;
			set => firstHour = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte FirstMinute
		{
			get => firstMinute;
			set => firstMinute = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte LastYear
		{
			get => lastYear;
			set => lastYear = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte LastMonth
		{
			get => lastMonth;
			set => lastMonth = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte LastDay
		{
			get => lastDay;
			set => lastDay = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte LastHour
		{
			get => lastHour;
			set => lastHour = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte LastMinute
		{
			get => lastMinute;
			set => lastMinute = HashCodeHelper.Guard(storedHashCode, value);
		}

		public string Make
		{
			get => make;
			set => make = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte Architecture
		{
			get => architecture;
			set => architecture = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte DiagnosticInfoLength
		{
			get => diagnosticInfoLength;
			set => diagnosticInfoLength = HashCodeHelper.Guard(storedHashCode, value);
		}

		public byte[] DiagnosticInfo
		{
			get => diagnosticInfo;
			set => diagnosticInfo = HashCodeHelper.Guard(storedHashCode, value);
		}

		public static bool operator ==(FaultCode left, FaultCode right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(FaultCode left, FaultCode right)
		{
			return !Equals(left, right);
		}

		public bool Equals(FaultCode? other)
		{
			if (other is null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// firstTime and lastTime are compared with double.Equals rather than ==. Two NaN
			// values therefore count as equal, which matches how HashCode.Add treats them.
			return type == other.type && identifier == other.identifier && fmi == other.fmi && countIncluded == other.countIncluded && counter == other.counter
			       && active == other.active && timesIncluded == other.timesIncluded && firstTime.Equals(other.firstTime) && lastTime.Equals(other.lastTime)
			       && firstYear == other.firstYear && firstMonth == other.firstMonth && firstDay == other.firstDay && firstHour == other.firstHour && firstMinute == other.firstMinute
			       && lastYear == other.lastYear && lastMonth == other.lastMonth && lastDay == other.lastDay && lastHour == other.lastHour && lastMinute == other.lastMinute && make == other.make
			       && architecture == other.architecture && diagnosticInfoLength == other.diagnosticInfoLength && Equals(diagnosticInfo, other.diagnosticInfo);
		}

		public override bool Equals(object? obj)
		{
			return obj is FaultCode other && Equals(other);
		}

		public override int GetHashCode()
		{
			// Twenty-three values, far above HashCode.Combine's eight, so they are added one by
			// one in declaration order.
			int CreateHashCode()
			{
				var hashCode = new HashCode();
				hashCode.Add(type);
				hashCode.Add(identifier);
				hashCode.Add(fmi);
				hashCode.Add(countIncluded);
				hashCode.Add(counter);
				hashCode.Add(active);
				hashCode.Add(timesIncluded);
				hashCode.Add(firstTime);
				hashCode.Add(lastTime);
				hashCode.Add(firstYear);
				hashCode.Add(firstMonth);
				hashCode.Add(firstDay);
				hashCode.Add(firstHour);
				hashCode.Add(firstMinute);
				hashCode.Add(lastYear);
				hashCode.Add(lastMonth);
				hashCode.Add(lastDay);
				hashCode.Add(lastHour);
				hashCode.Add(lastMinute);
				hashCode.Add(make);
				hashCode.Add(architecture);
				hashCode.Add(diagnosticInfoLength);
				hashCode.Add(diagnosticInfo);
				return hashCode.ToHashCode();
			}

			return storedHashCode ??= CreateHashCode();
		}
	}

	/// <summary>
	/// Generic is 0, the value a zero-initialized field holds. The other values are written in hex
	/// except the last, which is a decimal literal.
	/// </summary>
	public enum CommunicationProvider
	{
		Generic = 0x00,

		RpciMackRp1210a = 0x12C,
		VaibActiaVci = 0x190,
		MatrisVce = 0x1F4,
		Apci88890020 = 88890020
	}

	/// <summary>
	/// Numeric function identifiers. The values are not contiguous: several numbers between 0x06
	/// and 0x73 have no name, and the block from 0x3E9 sits apart. Casting an unlisted number to
	/// Function still compiles, and ToString then returns the number itself.
	/// </summary>
	public enum Function
	{
		Unknown = 0x00,
		OpenCommunication = 0x01,
		CloseCommunication = 0x02,
		GetCommunicationStatus = 0x03,
		EnterEOLMode = 0x04,
		LeaveEOLMode = 0x05,
		ReadFirstFaultCode = 0x07,
		ReadNextFaultCode = 0x08,
		ReadFirstExtendedFaultCode = 0x09,
		ReadNextExtendedFaultCode = 0x0A,
		ClearFaultCodes = 0x0B,
		GetFirstMid = 0x0C,
		GetNextMid = 0x0D,
		GetSingleMid = 0x0E,
		ReadNumericParameter = 0x0F,
		WriteNumericParameter = 0x10,
		ReadStringParameter = 0x11,
		WriteStringParameter = 0x12,
		ReadNumericPid = 0x13,
		ReadStringPid = 0x14,
		ReadNumericPpid = 0x15,
		ReadStringPpid = 0x16,
		CheckBlock = 0x17,
		CheckWriteBlockProgress = 0x19,
		DisableBroadcast = 0x1A,
		EnableBroadcast = 0x1B,
		ReadSubAssemblyPartNumber = 0x1C,
		TestControlOutput = 0x1D,
		TestGetStatusInput = 0x1E,
		TestExecuteTest = 0x1F,
		TestGetTestResult = 0x20,
		SetModeForCode = 0x21,
		ResetAllCodes = 0x22,
		ClearSingleFaultCode = 0x23,
		ClearSingleExtendedFaultCode = 0x24,
		GetFingerprintDateAndBlockingtime = 0x25,
		SetECUInNormalMode = 0x26,
		GetLastUnknownError = 0x29,
		GetInterfaceVersion = 0x2A,
		ResetTripData = 0x2B,
		ResetSASData = 0x2C,
		ProgramNumericPpid = 0x2D,
		ProgramStringPpid = 0x2E,
		VCEGetSingleLogMID = 0x2F,
		VCEGetFirstLogMID = 0x30,
		VCEGetNextLogMID = 0x31,
		VCEResetLogData = 0x32,
		VCEGetFirstLogData = 0x33,
		VCEGetNextLogData = 0x34,
		ClearBlock = 0x35,
		CheckWriteBlockProgressEx = 0x36,
		WriteBlockEx = 0x39,
		GetReasonForNoDsr = 0x3A,
		SetCacheProperties = 0x3B,
		SetCacheMode = 0x3C,
		ClearCache = 0x3D,
		ClearCachedParameter = 0x3E,
		ClearCacheMap = 0x3F,
		AppendToCacheMap = 0x40,
		FreeCache = 0x41,
		
		ReadSubCswPartNumber = 0x43,
		
		OpenRp1210Communication = 0x44,
		
		SoftReset = 0x46,

		StartMonitoring = 0x47,

		StopMonitoring = 0x48,

		CheckMonitoredPid = 0x49,

		StartMonitoingEx = 0x54,

		CheckMonitoredNumericPid = 0x55,

		CheckMonitoredStringPid = 0x56,

		CheckMonitoredNumericPpid = 0x57,

		CheckMonitoredStringPpid = 0x58,

		SendRequestForPid = 0x59,

		CheckMonitoredPpid = 0x5A,

		SendRequestForPpid = 0x5B,

		ClearPatchBlock = 0x66,
		CreatePatchBlock = 0x67,
		PatchNumericParameter = 0x68,
		PatchStringParameter = 0x69,
		WritePatchBlockEx = 0x6B,
		CheckBlockEx = 0x70,
		
		StartMonitoringMIDs = 0x71,
		StopMonitoringMIDs = 0x72,
		GetMonitoredMIDs = 0x73,

		/// <summary>
		/// Ids from here on are above 0xFF, so they do not fit in a byte.
		/// </summary>
		CreateMailbox = 0x3E9,
		DeleteMailbox = 0x3EA,
		GetNextMessage = 0x3EB,
		SetMailboxCount = 0x3EC,
		GetWriteBlockStatistics = 0x3ED,
		GetNextWriteBlockStatisticsCsw = 0x3EE,
		SetLogCallbacks = 0x3EF,
		UseRp1210Communication = 0x3F0,
		SendReceive = 0x3F1,
		SendMessage = 0x3F2,

		AddMailboxFilter = 0x3F3,
		ClearMailboxFilters = 0x3F4,

		/// <summary>
		/// Declared last, though 0x61 lies inside the lower range; the order of members does not
		/// affect their values.
		/// </summary>
		TestExchangeData = 0x61
	}

	/// <summary>
	/// CheckDsr is 0, so an unset DsrHandling field means CheckDsr.
	/// </summary>
	public enum DsrHandling
	{
		CheckDsr = 0,
		IgnoreDsr = 1,
		TreatVehiclePowerAsDsr = 2,
		// The ported layer's name for the default: DSR is checked, so a lost DSR ends communication.
		DsrLostOnCommLost = CheckDsr
	}

	/// <summary>
	/// Many names below are aliases that share a value. Enum.ToString or a log line may show any
	/// one of the names for that value; for example, 3 may print as ReceiveTimeout or as any of its
	/// ten aliases.
	/// </summary>
	public enum ReturnCode
	{
		Success = 0x00,
		/// <summary>
		/// Ok and the later aliases of 0 all equal Success, so comparisons by value treat them as
		/// one code.
		/// </summary>
		Ok = Success,
		NoDSR = 0x01,
		SendTimeout = 0x02,
		ReceiveTimeout = 0x03,
		AccessDenied = 0x05,
		CommunicationNotOpen = 0x06,
		NoMoreData = 0x08,
		InProgress = 0x09,
		DSRHasBeenDown = 0x0A,
		WriteblockexNotCalled = 0x0B,
		NoAdapterConnected = 0x0C,
		WrongVersionAdapter = 0x0D,
		OldVersionRp1210Dll = 0x0E,
		UsbPowerSurge = 0x0F,
		NoMonitoring = 0x10,
		AdapterInSession = 0x11,
		ErrFailure = 0x12,
		NotInIniFile = 0x13,
		PortOpenError1 = 0x14,
		PortOpenError2 = 0x15,
		PortOpenError3 = 0x16,
		PortOpenError4 = 0x17,
		PortOpenError5 = 0x18,
		PortOpenError6 = 0x19,
		PortOpenError7 = 0x1A,
		PortOpenError8 = 0x1B,
		PortOpenError9 = 0x1C,
		PortOpenError10 = 0x1D,
		WrongAnswerFromEcu1 = 0x1E,
		WrongAnswerFromEcu2 = 0x1F,
		WrongAnswerFromEcu3 = 0x20,
		WrongAnswerFromEcu4 = 0x21,
		WrongAnswerFromEcu5 = 0x22,
		WrongAnswerFromEcu6 = 0x23,
		WrongAnswerFromEcu7 = 0x24,
		WrongAnswerFromEcu8 = 0x25,
		WrongAnswerFromEcu9 = 0x26,
		WrongAnswerFromEcu10 = 0x27,
		WrongAnswerFromEcu11 = 0x28,
		RtPrepngEcuAck = 0x32, // Communications_ECUAck
		RtPrepngBadEcuMsg = 0x33, // Communications_InvalidECUResponse
		DummyNotUsed2 = 0x34,
		NotEnoughMemory = 0x35,
		ErrWlan = 0x36,
		ErrTcpip = 0x37,
		ErrWzc = 0x38,
		DummyNotUsed3 = 0x39,
		DummyNotUsed4 = 0x3A,
		ModuleInitializationError = 0x3B,
		ErrMessageTooLong = 0x3C,
		ErrTxQueueFull = 0x3D,
		NotSupported = 0x3E,
		CommunicationError1 = 0x46,
		CommunicationError2 = 0x47,
		CommunicationError3 = 0x48,
		CommunicationError4 = 0x49,
		CommunicationError5 = 0x4A,
		CommunicationError6 = 0x4B,
		CommunicationError7 = 0x4C,
		CommunicationError8 = 0x4D,
		CommunicationError9 = 0x4E,
		CommunicationError10 = 0x4F,
		ModuleNotFoundUnkantSys = 0x65,
		ModuleNotFoundRp1210 = 0x66,
		NoPatchableProgblock = 0x67,
		ParameterNotPatchable = 0x68,
		InvalidBaudrate = 0x69,
		RequestKeyCycling = 0x6A,
		WrongVersionUnkantSys = 0x83,
		WindowsError1 = 0x96,
		WindowsError2 = 0x97,
		WindowsError3 = 0x98,
		WindowsError4 = 0x99,
		WindowsError5 = 0x9A,
		WindowsError6 = 0x9B,
		WindowsError7 = 0x9C,
		WindowsError8 = 0x9D,
		WindowsError9 = 0x9E,
		WindowsError10 = 0x9F,
		Error1 = 0xB4,
		Error2 = 0xB5,
		Error3 = 0xB6,
		Error4 = 0xB7,
		Error5 = 0xB8,
		InvalidParameter1 = 0xC8,
		InvalidParameter2 = 0xC9,
		InvalidParameter3 = 0xCA,
		InvalidParameter4 = 0xCB,
		InvalidParameter5 = 0xCC,
		InvalidParameter6 = 0xCD,
		InvalidParameter7 = 0xCE,
		InvalidParameter8 = 0xCF,
		InvalidParameter9 = 0xD0,
		InvalidParameter10 = 0xD1,
		InvalidParameter11 = 0xD2,
		InvalidParameter12 = 0xD3,
		InvalidParameter13 = 0xD4,
		InvalidParameter14 = 0xD5,
		InvalidParameter15 = 0xD6,
		InvalidParameter16 = 0xD7,
		InvalidParameter17 = 0xD8,
		InvalidParameter18 = 0xD9,
		InvalidParameter19 = 0xDA,
		InvalidParameter20 = 0xDB,
		InvalidParameter21 = 0xDC,
		InvalidParameter22 = 0xDD,
		InvalidParameter23 = 0xDE,
		InvalidParameter24 = 0xDF,
		InvalidParameter25 = 0xE0,
		InvalidParameter26 = 0xE1,
		InvalidParameter27 = 0xE2,
		InvalidParameter28 = 0xE3,
		InvalidParameter29 = 0xE4,
		InvalidParameter30 = 0xE5,
		InvalidParameter31 = 0xE6,
		InvalidParameter32 = 0xE7,
		InvalidParameter33 = 0xE8,
		InvalidParameter34 = 0xE9,
		SomeUnknownError = 0xFF,
		// The ported layer's codes (ApciPorted) under the names it uses: the same meaning as a member above
		// is an alias of it, the others have their own values from 0x100 up, one block per family.
		RUN_NO_ERROR = Success,
		ERROR_OK = Success,
		APCI_OK = Success,
		APCI_ERR_OK = Success,
		OK = Success,
		NO_ERROR = Success,
		NoError = Success,
		ERR_SUCCESS = Success,
		ERR_NONE = Success,
		Nothing = Success,
		APCI_ERR_DSR = NoDSR,
		APCI_CONNECT = NoDSR,
		ERR_DSR_DOWN = NoDSR,
		ERR_COMM_TX = SendTimeout,
		ERR_MESSAGE_NOT_SENT = SendTimeout,
		APCI_TELEGRAMM_NOT_SENT = SendTimeout,
		ERR_COMM_RX_TIMEOUT = ReceiveTimeout,
		RUN_RESPONSE_TIMEOUT = ReceiveTimeout,
		RUN_MESSAGE_TIMEOUT = ReceiveTimeout,
		APCI_RECEIVE_TIMEOUT = ReceiveTimeout,
		APCI_ERROR_TIMEOUT = ReceiveTimeout,
		ERROR_TIMEOUT = ReceiveTimeout,
		VpiTimeoutExpired = ReceiveTimeout,
		NoVehicleResponse = ReceiveTimeout,
		ECU_NO_RESPONSE = ReceiveTimeout,
		TransmittedMessageTimeout = ReceiveTimeout,
		RUN_ACCESS_DENIED_EPL = AccessDenied,
		ERROR_NO_PERMIT = AccessDenied,
		NotAuthorized = AccessDenied,
		NotAllowedErr = AccessDenied,
		ErrorDenied = AccessDenied,
		APCI_INVALID_AUTHORIZATION = AccessDenied,
		NotOpen = CommunicationNotOpen,
		RUN_NO_COM_HANDLE = CommunicationNotOpen,
		ERROR_NO_COM_OBJ = CommunicationNotOpen,
		ERR_NO_CONNECTION = CommunicationNotOpen,
		APCI_ERR_NOT_INITIALIZED = CommunicationNotOpen,
		APCI_ERR_NO_MORE_DATA = NoMoreData,
		ERROR_NO_MORE_MESSAGES = NoMoreData,
		EndOfListErr = NoMoreData,
		APCI_GET_PROG_END_OF_LIST = NoMoreData,
		IN_PROGRESS = InProgress,
		BUSY = InProgress,
		Busy = InProgress,
		ERR_BUSY = InProgress,
		ERR_ADAPTER_BUSY = InProgress,
		ControllerBusy = InProgress,
		J1587TransmitBusy = InProgress,
		ERR_ADAPTER_NOT_RESPONDING = NoAdapterConnected,
		ERROR = ErrFailure,
		FAILED = ErrFailure,
		ERR_NONSPECIFIC = ErrFailure,
		CONNECT_ERR_NOMEMORY = NotEnoughMemory,
		RUN_NOT_SUPPORTED = NotSupported,
		APCI_ERR_UNAVAILABLE_COMMAND = NotSupported,
		CommunicationError = CommunicationError1,
		DllCommunicationError = CommunicationError1,
		CommevCommErr = CommunicationError1,
		CONNECT_ERR_DLLNOTFOUND = ModuleNotFoundRp1210,
		ECU_WRONG_RESP = WrongAnswerFromEcu1,
		ERROR_INVALID_RESPONSE = WrongAnswerFromEcu1,
		InvalidResponseErr = WrongAnswerFromEcu1,
		ReceivedUnexpectedMessageFromECU = WrongAnswerFromEcu1,
		APCI_ERR_NOK_UNEXPECTED_RESPONSE = WrongAnswerFromEcu1,
		ERROR_INVALID_PARAMETER = InvalidParameter1,
		INVALID_PARAM = InvalidParameter1,
		ERR_PARAM = InvalidParameter1,
		GenerallyBadParameter = InvalidParameter1,
		UnknownError = SomeUnknownError,
		APCI_ERR_UNKNOWN = SomeUnknownError,
		CONNECT_ERR_UNKNOWN = SomeUnknownError,
		// Ported layer, RUN_*
		RUN_ILLEGAL_PORTNAME = 0x100,
		/// <summary>
		/// This value and every later value without an alias lie at 0x100 or above, so none of them
		/// can result from casting a byte to ReturnCode.
		/// </summary>
		RUN_RESPONSE_WRONG_LENGTH = 0x101,
		// Ported layer, ERROR_* / ERR_*
		ERROR_INVALID_LENGTH = 0x110,
		ERROR_PCMD_NAK = 0x111,
		ERR_CODE_NOT_FOUND = 0x112,
		ERR_CONNECT_FAILED = 0x113,
		ERR_CRITICAL_ERROR = 0x114,
		ERR_INVALID_CLIENT_ID = 0x115,
		ERR_NOT_LOADED = 0x116,
		ERR_PORT_IN_USE = 0x117,
		ERR_RESOURCES = 0x118,
		ERR_WRONG_VEH_OS = 0x119,
		ERRAPCIPLUS_NOT_CALLABLE_IN_RP1210A = 0x11A,
		ERRAPCIPLUS_OTHERS = 0x11B,
		// Ported layer, CONNECT_ERR_*
		CONNECT_ERR = 0x130,
		CONNECT_ERR_DEVICEIDINVALID = 0x131,
		CONNECT_ERR_DLLINUSE = 0x132,
		CONNECT_ERR_DLLINVALID = 0x133,
		CONNECT_ERR_DLLNOTLOADED = 0x134,
		CONNECT_ERR_HARDWARE = 0x135,
		CONNECT_ERR_INVALID_COMPUTERNAME = 0x136,
		CONNECT_ERR_STARTBUS = 0x137,
		// Ported layer, APCI_*
		APCI_ENCRYPTED_LOGIN_FAILED = 0x140,
		APCI_ENCRYPTED_LOGIN_INVALID_FOOTER = 0x141,
		APCI_ENCRYPTED_LOGIN_INVALID_HEADER = 0x142,
		APCI_ENCRYPTED_LOGIN_NOT_SUPPORTED = 0x143,
		APCI_ERR_INVALID_HANDLE = 0x144,
		APCI_ERR_NOK_NOT_AVAILABLE = 0x145,
		APCI_ERR_NOK_OTHER = 0x146,
		APCI_ERR_NOK_WRONG_TYPE = 0x147,
		APCI_ERR_OTHER = 0x148,
		APCI_GET_PROG_NOT_ENABLED = 0x149,
		APCI_INT_ERROR = 0x14A,
		APCI_PROG_FLASH_ERASE_FAILS = 0x14B,
		APCI_PROG_FLASH_WRITE_FAILS = 0x14C,
		APCI_SEND_NOT_POSSIBLE = 0x14D,
		APCI_WARN_USB_HWD_PREPARING = 0x14E,
		// Ported layer, APCI_LOGIN_* / APCI_LOGOUT_*
		APCI_LOGIN_COMMAND_NOT_CONFIRMED = 0x160,
		APCI_LOGIN_FAILED = 0x161,
		APCI_LOGIN_INVALID_ENCRYPTED_PASSWORD = 0x162,
		APCI_LOGIN_INVALID_PASSWORD = 0x163,
		APCI_LOGIN_INVALID_PASSWORD_1_TIME = 0x164,
		APCI_LOGIN_INVALID_PASSWORD_2_TIMES = 0x165,
		APCI_LOGIN_INVALID_PASSWORD_STATUS = 0x166,
		APCI_LOGIN_WRONG_PASSWORD_LAST_ATTEMPT = 0x167,
		APCI_LOGOUT_COMMAND_NOT_CONFIRMED = 0x168,
		APCI_LOGOUT_INVALID_REQUEST = 0x169,
		// Ported layer, APCI_SNDMSG_* (download file checks)
		APCI_SNDMSG_ADDRESS_ABOVE_0XFFFF = 0x170,
		APCI_SNDMSG_ADDRESS_ABOVE_0XFFFFFF = 0x171,
		APCI_SNDMSG_ADDRESS_NOT_IN_ANY_VALID_RANGE = 0x172,
		APCI_SNDMSG_BAUDRATE_NOT_SUPPORTED = 0x173,
		APCI_SNDMSG_CSW_ADDRESSES_NOT_IN_ASC_ORDER = 0x174,
		APCI_SNDMSG_CSW_ADDRESSES_OVERLAP = 0x175,
		APCI_SNDMSG_CSW_AND_MSW_ADDRESSES_OVERLAP = 0x176,
		APCI_SNDMSG_CSW_USED_WITHOUT_SYNCERASE = 0x177,
		APCI_SNDMSG_CSW_WITHOUT_DSW = 0x178,
		APCI_SNDMSG_DSW_WITHOUT_OTHER_FILE = 0x179,
		APCI_SNDMSG_INTELHEX_NO_LINEBREAK = 0x17A,
		APCI_SNDMSG_INVALID_CSW_NO = 0x17B,
		APCI_SNDMSG_MSW_WITHOUT_DSW = 0x17C,
		APCI_SNDMSG_SECOND_DST1_TAG_FOUND = 0x17D,
		APCI_SNDMSG_SECOND_DST2_TAG_FOUND = 0x17E,
		APCI_SNDMSG_SECOND_DSW_TAG_FOUND = 0x17F,
		APCI_SNDMSG_SECOND_MSW_TAG_FOUND = 0x180,
		APCI_SNDMSG_TWO_EQUAL_CSW_NO_FOUND = 0x181,
		// Ported layer, software download
		BLOCK_TOO_LONG = 0x190,
		CHECKSUM_COMPARE = 0x191,
		CRC_ERROR = 0x192,
		DATASET_TOO_LONG = 0x193,
		DUPLICATED = 0x194,
		ERASE = 0x195,
		EXCEEDed = 0x196,
		EXISTS = 0x197,
		FILE_VERSION = 0x198,
		INTERNAL_ERROR = 0x199,
		INTERNAL_ONLY04 = 0x19A,
		KEY_SEQUENCE_NO_MATCH = 0x19B,
		LOGOUT_FAILED = 0x19C,
		NOT_SET = 0x19D,
		PARAMETER_OOB = 0x19E,
		RAT_SEE_ERROR_LOG = 0x19F,
		SIZE_NOT_SET = 0x1A0,
		SOFTWARE_TOO_LONG = 0x1A1,
		TOO_MANY_PACKETS = 0x1A2,
		TOO_MANY_PARAMS = 0x1A3,
		TRUNCATED = 0x1A4,
		// Ported layer, handlers
		AccessDeniedParamDblOffFail = 0x1B0,
		AciLevelOutOfBound = 0x1B1,
		ApciPlusNotLicenced = 0x1B2,
		CannotWriteThisAreaNumber = 0x1B3,
		ComDllNotLoaded = 0x1B4,
		ConversionDataUnavailable = 0x1B5,
		DisabledInApci = 0x1B6,
		InvalidDataErr = 0x1B7,
		InvalidFormatFromApciDb = 0x1B8,
		InvalidResultFromApciPlus = 0x1B9,
		NokFromServer = 0x1BA,
		NotAvailableForThisVIN = 0x1BB,
		ObdCannotSpeak = 0x1BC,
		ParamFormatWrong = 0x1BD,
		PidPpidUnrecognized = 0x1BE,
		PreConDBDCouldNotBeLoaded = 0x1BF,
		ProgramPpidFunctionParametersNoCorrect = 0x1C0,
		ReceivedMessageHasNegativeAck = 0x1C1,
		ReceivedMessageHasWrongLength = 0x1C2,
		ReceivedMessageIsFiltered = 0x1C3,
		RemoteNakErr = 0x1C4,
		SendErrFromPort = 0x1C5,
		UnexpectedApciErr = 0x1C6,
		UnknownPidRequested = 0x1C7,
		WantedDataNotSetErr = 0x1C8,
		// Ported layer, same meaning under a second name
		ReceivedMessageLengthWrong = ReceivedMessageHasWrongLength,
		/// <summary>
		/// InvalidHandleErr equals 0x144 through APCI_ERR_INVALID_HANDLE, and the next line gives
		/// InvalidLength 0x110 through ERROR_INVALID_LENGTH.
		/// </summary>
		InvalidHandleErr = APCI_ERR_INVALID_HANDLE,
		InvalidLength = ERROR_INVALID_LENGTH
	}

	/// <summary>
	/// Done is 0, so a zero-initialized Progress.state reads as Done.
	/// </summary>
	public enum State
	{
		Done = 0x00,

		InProgress = 0x01
	}

	/// <summary>
	/// ApciStepNone is 0xFF, not 0, so default(StepType) is ApciStepPreparation. A zero value
	/// therefore cannot mean that no step information exists.
	/// </summary>
	public enum StepType
	{
		ApciStepNone = 0xFF, // Current information is not available in this state.
		ApciStepPreparation = 0x00, // Preparation, including selection of transfer baud rates.
		ApciStepWritingDsw = 0x01, // Writing datasection of the switchable datablock.
		ApciStepCompletingDsw = 0x02, // The DSW specification says that when all data is written to the ECU the DSW is
									  // completed with a cancel routine command. This doesn't apply to the ECUs in question which
									  // programs the cancel routine command with data.
									  // If NoSwitchBlockDataSum parameter is present or there is a NoCancelRoutine command
									  //specified the cancel routine command is selected else the complete routine command is selected.
		ApciStepFlashEraseMsw = 0x03, // Erasing datasection of main software block in flash.
		ApciStepWritingMsw = 0x04, // Writing datasection of main software block.
		ApciStepCompletingMsw = 0x05, // Writing checksum and possibly torend datasection of main software block.
		ApciStepFlashEraseCsw = 0x06, // Erasing datasection of partial software block in flash.
		ApciStepWritingCsw = 0x07, // Writing datasection of partial software block.
		ApciStepCompletingCsw = 0x08, // Writing checksum and possibly torend datasection of partial software block.
		ApciStepRestartingMsw = 0x09, // Restarting ECU
		ApciStepWritingDst = 0x0A, // Writing datasection of the block following the Main PU block within a PU area.

		// Names the ported software download uses for the same steps; the parse names the four
		// writing steps after what each block carries.
		Connect = ApciStepPreparation,
		/// <summary>
		/// Several names share a value here, so Enum.ToString on a step may return either the Apci
		/// name or one of its aliases.
		/// </summary>
		Dsw = ApciStepWritingDsw,
		BOOTLOADER_WRITE = ApciStepWritingDsw,
		DswCheck = ApciStepCompletingDsw,
		MswErase = ApciStepFlashEraseMsw,
		Msw = ApciStepWritingMsw,
		ECU_SW_WRITE = ApciStepWritingMsw,
		MswCheck = ApciStepCompletingMsw,
		CswErase = ApciStepFlashEraseCsw,
		Csw = ApciStepWritingCsw,
		ECU_SW_CSW_WRITE = ApciStepWritingCsw,
		CswCheck = ApciStepCompletingCsw,
		MswRestart = ApciStepRestartingMsw,
		Dst = ApciStepWritingDst,
		DATASET_WRITE = ApciStepWritingDst

		// See Appendix C and DSW and MSW specifications defining the meaning of the steps for the ECU in question.
	}

	/// <summary>
	/// NoInfoAvailable is 0, so an unset value reads as having no information.
	/// </summary>
	public enum ResponseCode
	{
		NoInfoAvailable = 0x00,
		OnlyBlockingTimeAvailable = 0x01,
		AllinfoAvailable = 0x02,
		// Names the callers use: None when the unit has no information, Ok when the fingerprint
		// and the blocking time are both available.
		None = NoInfoAvailable,
		Ok = AllinfoAvailable
	}

	/// <summary>
	/// Off is 0, the value of an unset CacheMode.
	/// </summary>
	public enum CacheMode
	{
		Off = 0x00,
		On = 0x01
	}

	public enum CacheMethod
	{
		Simple = 0x00,
		Optimized = 0x01
	}

	/// <summary>
	/// Key off is 0 and is the only value here with two names, which is why ReasonForNoDsr.ToString
	/// may print either name for it.
	/// </summary>
	public enum NoDsrReason
	{
		ApciNoDsrReasonKeyOff = 0,
		ApciNoDsrReasonAxciNotOpen = 1,
		ApciNoDsrReasonHwNotResponding = 2,
		ApciNoDsrReasonNoVehiclePower = 3,
		// The ported layer's name for key off.
		IGNOFF = ApciNoDsrReasonKeyOff
	}


}
//! @endcond
