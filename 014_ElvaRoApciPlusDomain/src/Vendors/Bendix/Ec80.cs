/*
 * Talks to an ECU over ISO 14229 (UDS) through an Iso14229Server. It reads data identifiers into
 * typed ByteData wrappers or into ASCII strings with trailing NULs trimmed. Routines and
 * short-term input/output adjustments run after logging in at SecurityLevelSpecialFunctions. It
 * also reads failed DTCs as J1939 codes and hard-resets the unit. When an unlock is needed, the
 * base class hook DoUnlock does a two-byte seed/key exchange and then writes a 16-byte fingerprint
 * made from today's date and FingerprintToolData.
 */
using Torronix.ApciPlus;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer.ReadDTCInformation;
using Torronix.ApciPlus.Utilities;
using ElvaRo.ApciPlus.Exceptions;
using ElvaRo.ApciPlus.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix
{
    public class Ec80 : BendixBase, IEc80, IBendixIso15765
    {
        /// <summary>
        /// Routine identifiers passed to RoutineControl; every call through the private
        /// StartRoutine overloads expects an empty status record back.
        /// </summary>
        public enum Rid : ushort
        {
            CalibrateAys = 0xfe56,
            CalibrateSas = 0xfe55,
            ControlDynamometerTestMode = 0xfe50,
            EcuSelfConfigure = 0xfe5a,
        }

        /// <summary>
        /// Data identifiers used with ReadDataByIdentifier, WriteDataByIdentifier and
        /// InputOutputControlByIdentifier.
        /// </summary>
        public enum Did : ushort
        {
            BendixPartNumber = 0xf192,
            CustomerPartNumber = 0xf191,
            EcuSerialNumber = 0xf18c,
            EngineControlTsc1 = 0xfdf2,
            EspSensors = 0xfd66,
            Fingerprint = 0xf185,
            OutputPatternActivation = 0xfdf0,
            StatusSwitches = 0xfd62,
            SystemSupplierName = 0xf18a,
            ValveCycleTest = 0xfdf1,
            Vin = 0xf190,
            WheelSpeeds = 0xfd61,
            PressureSensors = 0xfd6b,
            ChuffTestCounters = 0xfd22,
            ReadCpcConfigured = 0xfde1,
            ReadAbsConfigured = 0xfda0
        }


        public const byte DefaultPhysicalAddress = 0x0B;
        public const byte SecurityLevelSpecialFunctions = 0x03;

        /// <summary>
        /// Always exactly 10 bytes once assigned, with shorter tool strings zero-padded; null until
        /// the setter receives a non-null value.
        /// </summary>
        private byte[] fingerprintToolData;

        /// <summary>
        /// The constructors chain down to the internal one, wrapping the connection in an
        /// Iso14229Server that targets physicalAddress (0x0B unless given).
        /// </summary>
        public Ec80(IConnection connection) : this(connection, DefaultPhysicalAddress) { }
        public Ec80(IConnection connection, byte physicalAddress) : this(new Iso14229Server(connection, physicalAddress)) { }
        internal Ec80(IIso14229Server server) : base(server) { }
         
        public string FingerprintToolData
        {
            get
            {
                // The getter returns all 10 characters, including any trailing NUL padding, and
                // fails if no value has been assigned yet.
                return Encoding.ASCII.GetString(this.fingerprintToolData);
            }
            set
            {
                // Assigning null is ignored, so the previous value stays in place.
                if (value != null)
                {
                    byte[] bytes = Encoding.ASCII.GetBytes(value);
                    // Encoding.ASCII replaces characters it cannot encode with '?', so a round
                    // trip that differs from the input shows that a non-ASCII character was
                    // present.
                    if (Encoding.ASCII.GetString(bytes) != value)
                    {
                        throw new ArgumentException("Not a valid ASCII string.");
                    }
                    if (bytes.Length > 10)
                    {
                        throw new ArgumentException($"Length exceeds maximum length = 10.");
                    }
                    // Example: "ABC" becomes 'A','B','C' followed by seven zero bytes.
                    fingerprintToolData = new byte[10];
                    bytes.CopyTo(fingerprintToolData, 0);
                }
            }
        }

        /// <summary>
        /// The security level is first passed to RequestSeed and then to SendKey. The ECU must
        /// answer with a two-byte seed, and any other length raises
        /// UnexpectedEcuResponseLengthException.
        /// </summary>
        protected override void DoUnlock(byte securityLevel)
        {
            byte[] seed = RequestSeed(securityLevel);
            if (seed.Length != 2)
            {
                throw new UnexpectedEcuResponseLengthException("Seed", ServiceIdentifier.SecurityAccess_R, 2, seed.Length);
            }
            if (IsUnlockingRequired(seed))
            {
                // Combines the two seed bytes into one 16-bit value for CalculateKey.
                ushort seedValue = (ushort)BitConverterEx.ToUInt64(seed, 0, 2, true);
                SendKey(securityLevel, CalculateKey(seedValue));
                // The key is sent before GetFingerprint runs, so an unassigned FingerprintToolData
                // raises InvalidOperationException only after the key has already gone out.
                WriteDataByIdentifier((ushort)Did.Fingerprint, GetFingerprint());
            }
        }

        private byte[] CalculateKey(ushort seed)
        {
            // The product is computed in int and cannot overflow, since 65535 × 0x64DF stays below
            // int.MaxValue. The cast keeps the low 16 bits, which are sent high byte first.
            // Example: seed 0x0001 gives 0x64DF + 0x1F7F = 0x845E, sent as {0x84, 0x5E}.
            return BitConverterEx.GetBytesMSBFirst((ushort)((seed * 0x64DF) + 0x1F7F), 2);
        }

        /// <summary>
        /// Builds 6 ASCII date bytes (yyMMdd from the local clock) followed by the 10 tool bytes,
        /// giving 16 bytes in total.
        /// </summary>
        private byte[] GetFingerprint()
        {
            if (this.fingerprintToolData == null)
            {
                throw new InvalidOperationException($"{nameof(this.FingerprintToolData)} has not been assigned.");
            }
            var list = new List<byte>();
            list.AddRange(Encoding.ASCII.GetBytes(DateTime.Now.ToString("yyMMdd")));
            list.AddRange(this.fingerprintToolData);
            return list.ToArray();
        }


        public void CalibrateLateralAccelerationSensor()
        {
            Login(SecurityLevelSpecialFunctions);
            StartRoutine(Rid.CalibrateAys);
        }
        public void CalibrateSteeringAngleSensor(Ec80CalibrationType calibrationType)
        {
            Login(SecurityLevelSpecialFunctions);
            StartRoutine(Rid.CalibrateSas, (byte)calibrationType);
        }

        public void ControlDynamometerTestMode(Ec80DynamometerTestMode mode)
        {
            Login(SecurityLevelSpecialFunctions);
            StartRoutine(Rid.ControlDynamometerTestMode, (byte)mode);
        }

        /// <summary>
        /// The ECU is hard-reset first, and the base class state is cleared only after EcuReset
        /// returns.
        /// </summary>
        public void Reset()
        {
            HardReset();
            ResetInternalState();
        }

        public void EcuSelfConfigure()
        {
            Login(SecurityLevelSpecialFunctions);
            StartRoutine(Rid.EcuSelfConfigure);
        }

        public EngineControlTsc1Data EngineControlTsc1(EngineControlTsc1Data input)
        {
            Login(SecurityLevelSpecialFunctions);
            // The 2-byte TSC1 payload goes out as a short-term adjustment, and the echoed 2 bytes
            // are wrapped back into EngineControlTsc1Data.
            return new EngineControlTsc1Data(ShortTermAdjustment(Did.EngineControlTsc1, input.Bytes.ToArray()));
        }

        public OutputPatternActivationData OutputPatternActivation(OutputPatternActivationData input)
        {
            Login(SecurityLevelSpecialFunctions);
            return new OutputPatternActivationData(ShortTermAdjustment(Did.OutputPatternActivation, input.Bytes.ToArray()));
        }

        /// <summary>
        /// The server request runs as soon as this method is called. Turning each record into
        /// J1939DtcAndStatus is deferred until the result is enumerated.
        /// </summary>
        public IEnumerable<J1939DtcAndStatus> ReadActiveDtcs()
        {
            return Server.ReportDtcByStatusMask(DtcStatusByte.TestFailed).DTCandStatusRecord.Select(d => new J1939DtcAndStatus(d));
        }

        public string ReadBendixPartNumber()
        {
            return ReadAsciiString(Did.BendixPartNumber);
        }

        public string ReadCustomerPartNumber()
        {
            return ReadAsciiString(Did.CustomerPartNumber);
        }

        public EspSensors ReadEspSensors()
        {
            return new EspSensors(Server.ReadDataByIdentifier((ushort)Did.EspSensors));
        }

        public string ReadEcuSerialNumber()
        {
            return ReadAsciiString(Did.EcuSerialNumber);
        }

        public StatusSwitches ReadStatusSwitches()
        {
            return new StatusSwitches(Server.ReadDataByIdentifier((ushort)Did.StatusSwitches));
        }

        public string ReadSystemSupplierName()
        {
            return ReadAsciiString(Did.SystemSupplierName);
        }

        public string ReadVin()
        {
            return ReadAsciiString(Did.Vin);
        }

        public WheelSpeeds ReadWheelSpeeds()
        {
            return new WheelSpeeds(Server.ReadDataByIdentifier((ushort)Did.WheelSpeeds));
        }

        public ValveCycleTestData ValveCycleTest(ValveCycleTestData input)
        {
            Login(SecurityLevelSpecialFunctions);
            return new ValveCycleTestData(ShortTermAdjustment(Did.ValveCycleTest, input.Bytes.ToArray()));
        }

        public PressureSensors ReadPressureSensors()
        {
            return new PressureSensors(Server.ReadDataByIdentifier((ushort)Did.PressureSensors));
        }

        public ChuffTestCounters ReadChuffTestCounters()
        {
            return new ChuffTestCounters(Server.ReadDataByIdentifier((ushort)Did.ChuffTestCounters));
        }

        public bool ReadCpcConfiguration()
        {
            // Only bit 5 of byte 109 of the identifier's payload is examined; a shorter payload
            // throws IndexOutOfRangeException.
            return IsBitEnabledCountingFromLeastSignificantBit(Server.ReadDataByIdentifier((ushort)Did.ReadCpcConfigured)[109], 5);
        }

        /// <summary>
        /// Returns three flags in this fixed order: bidirectional control (byte 12 bit 6), driver
        /// switch status (byte 13 bit 2) and engine torque limitation (byte 13 bit 5).
        /// </summary>
        public bool[] ReadAbsConfiguration()
        {
            byte[] payload = Server.ReadDataByIdentifier((ushort)Did.ReadAbsConfigured);
            bool bidirectionalControlPresent = IsBitEnabledCountingFromLeastSignificantBit(payload[12], 6);
            bool driverSwitchStatusPresent = IsBitEnabledCountingFromLeastSignificantBit(payload[13], 2);
            bool engineTorqueLimitationPresent = IsBitEnabledCountingFromLeastSignificantBit(payload[13], 5);
            return new bool[] {bidirectionalControlPresent, driverSwitchStatusPresent, engineTorqueLimitationPresent};
        }

        /// <summary>
        /// Bit 0 is the least significant bit. Example: 0x20 with bitNumber 5 gives true.
        /// </summary>
        private static bool IsBitEnabledCountingFromLeastSignificantBit(byte cpcByte, byte bitNumber)
        {
            return (cpcByte & (1 << bitNumber)) != 0;
        }

        private string ReadAsciiString(Did did)
        {
            return Encoding.ASCII.GetString(Server.ReadDataByIdentifier((ushort)did)).TrimEnd('\0');
        }

        private void StartRoutine(Rid identifier)
        {
            StartRoutine(identifier, new byte[0]);
        }

        private void StartRoutine(Rid identifier, byte input)
        {
            StartRoutine(identifier, new byte[] { input });
        }

        /// <summary>
        /// Every routine started here must return an empty status record, otherwise
        /// UnexpectedEcuResponseLengthException is thrown.
        /// </summary>
        private void StartRoutine(Rid identifier, byte[] input)
        {
            byte[] payload = Server.RoutineControl((ushort)identifier, RoutineControlType.StartRoutine, input);
            const int payloadLength = 0;
            if (payload.Length != payloadLength)
            {
                throw new UnexpectedEcuResponseLengthException("RoutineStatusRecord", ServiceIdentifier.RoutineControl_R, payloadLength, payload.Length);
            }
        }
        /// <summary>
        /// Unlike the private overloads, this one takes any identifier and control type, logs in
        /// only when asked, and returns the raw response without checking its length.
        /// </summary>
        public byte[] StartRoutine(bool performLogin, ushort identifier, RoutineControlType routineControlType, byte[] input)
        {
            if (performLogin)
            {
                Login(Convert.ToByte(SecurityLevelSpecialFunctions));
            }

            return Server.RoutineControl(identifier, routineControlType, input);
        }

        /// <summary>
        /// Sends an InputOutputControlByIdentifier short-term adjustment and checks the reply. It
        /// returns the control state bytes without the leading control parameter.
        /// </summary>
        private byte[] ShortTermAdjustment(Did identifier, byte[] input)
        {
            byte[] payload = Server.InputOutputControlByIdentifier((ushort)identifier, Torronix.ApciPlus.Architecture.Commands.ControlAction.ShortTermAdjustment, input);
            // The reply must be one byte longer than the input. Example: a 7-byte output pattern
            // needs an 8-byte reply.
            if (payload.Length != input.Length + 1)
            {
                throw new UnexpectedEcuResponseLengthException("ControlStatusRecord", ServiceIdentifier.InputOutputControlByIdentifier_R, input.Length + 1, payload.Length);
            }
            // The first byte must echo 0x03, the ISO 14229 value of the shortTermAdjustment
            // control parameter.
            if (payload[0] != 0x03)
            {
                throw new UnexpectedEcuResponseValueException("ControlState#1", ServiceIdentifier.InputOutputControlByIdentifier_R, 0x03, payload[0]);
            }
            return payload.Skip(1).ToArray();
        }

        private void HardReset()
        {
            Server.EcuReset(ECUResetSubfunction.HardReset);
        }
    }
}
