using System;
using System.Linq;
using Torronix.ApciPlus.ApciPorted.Communication;
using Torronix.ApciPlus.ApciPorted.Swdl;
using Torronix.ApciPlus.Communication.J1587;
using Torronix.ApciPlus.Communication.J1587.Common;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Tea2;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using Fingerprint = Torronix.ApciPlus.ApciWrapper.Apci.Fingerprint;

namespace Torronix.ApciPlus.ApciPorted
{
    /// <summary>
    /// Login to a unit over the J1587/J1708 port, shared by the parameter, test and download
    /// handlers. One object exists per open port. It remembers the last login of each unit, so a
    /// login asked again with the same level, area and password sends nothing; the memory is
    /// dropped for one unit by ClearLoginState (after a reset) and for all units when the port
    /// reports that DSR has been down since the last login.
    ///
    /// Levels, as the callers pass them: 1 EEPROM master read, 3 EEPROM area read/write, 4 memory
    /// read, 5 RAM read/write and flash write, 6 test, 7 off-vehicle test
    /// (sent with 0x6F in place of 0xAC, like the off-vehicle test commands).
    ///
    /// Written from its callers: the request layout [0xAC, 0xFE, MID, count, login command, area,
    /// password high, password low], the test levels' login command (the RAM login) and the
    /// encrypted step (the unit answers the login with the encrypted-login command and its
    /// encryption data; the encrypted password goes back in that command) are inferred, not
    /// shown by any file. The fingerprints handed to a login are not sent or read: no file shows
    /// how a login carries them.
    /// </summary>
    internal class Login
    {
        private const byte PidTester = 0xAC;
        private const byte PidOffVehicleTest = 0x6F;
        private const byte ToEcu = 0xFE;
        private const ushort AnyValue = 9999;
        private const byte LevelOffVehicleTest = 7;

        private readonly PrivateLog log = new PrivateLog(typeof(Login));
        private readonly Port port;
        private readonly ITea2EncryptedLoginCalculator encryptedLoginCalculator;
        private readonly System.Threading.Lock csLogin = new();
        private WriteBlockProgress? progress;

        // Last acknowledged login per unit address; level 0 means not logged in.
        private readonly byte[] loginLevel = new byte[256];
        private readonly byte[] loginArea = new byte[256];
        private readonly byte[] loginPasswordHigh = new byte[256];
        private readonly byte[] loginPasswordLow = new byte[256];

        public Login(Port port, ITea2EncryptedLoginCalculator encryptedLoginCalculator)
        {
            this.port = port;
            this.encryptedLoginCalculator = encryptedLoginCalculator;
        }

        /// <summary>
        /// A download registers its progress here so login traffic counts against its current step;
        /// null detaches it.
        /// </summary>
        public void SetProgress(WriteBlockProgress? pProgress)
        {
            progress = pProgress;
        }

        public void ClearLoginState(byte mid)
        {
            using (csLogin.EnterScope())
            {
                loginLevel[mid] = 0;
            }
        }

        /// <summary>
        /// Logs in to the unit at the given level and area. comProps.numberOfRetries is the number
        /// of attempts while the unit does not answer.
        /// </summary>
        public ReturnCode LoginECU(byte mid, byte level, byte area, byte passwordHigh, byte passwordLow,
                                   ComProps comProps, Fingerprint? newFingerprint, Fingerprint? oldFingerprint = null)
        {
            CheckDsrSinceLastLogin();

            byte loginCommand;
            switch (level)
            {
                case 1: loginCommand = Pcmd.LoginMasterReadEeprom.ToByte(); break;
                case 3: loginCommand = Pcmd.LoginReadWriteEepromArea.ToByte(); break;
                case 4: loginCommand = Pcmd.LoginReadFlash.ToByte(); break;
                case 5:
                case 6:
                case LevelOffVehicleTest: loginCommand = Pcmd.LoginReadWriteRamWriteFlash.ToByte(); break;
                default:
                    log.Error("M2040 C0001:{0}", level);
                    return ReturnCode.APCI_LOGIN_FAILED;
            }

            using (csLogin.EnterScope())
            {
                if (loginLevel[mid] == level && loginArea[mid] == area &&
                    loginPasswordHigh[mid] == passwordHigh && loginPasswordLow[mid] == passwordLow)
                {
                    return ReturnCode.OK;
                }
            }

            byte pid = level == LevelOffVehicleTest ? PidOffVehicleTest : PidTester;
            var request = new J1587SendMessage(new byte[] { pid, ToEcu, mid, 4, loginCommand, area, passwordHigh, passwordLow }, 1);
            ReturnCode ret = SendReceive(request, mid, pid, comProps, comProps.numberOfRetries, out J1587ReceiveMessage? reply,
                Pcmd.Acknowledge, Pcmd.CommandReject, Pcmd.EncryptedLogin);
            if (ret != ReturnCode.OK)
            {
                return ret;
            }

            byte answer = reply!.Message[4];
            if (answer == Pcmd.EncryptedLogin.ToByte())
            {
                ret = EncryptedLogin(mid, pid, passwordHigh, passwordLow, reply, comProps);
            }
            else if (answer == Pcmd.CommandReject.ToByte())
            {
                ret = ReturnCode.APCI_LOGIN_INVALID_PASSWORD;
            }
            else if (answer != Pcmd.Acknowledge.ToByte())
            {
                log.Error("M2040 C0002:{0}", answer);
                ret = ReturnCode.APCI_LOGIN_COMMAND_NOT_CONFIRMED;
            }

            using (csLogin.EnterScope())
            {
                // A refused login leaves the unit logged out.
                loginLevel[mid] = ret == ReturnCode.OK ? level : (byte)0;
                loginArea[mid] = area;
                loginPasswordHigh[mid] = passwordHigh;
                loginPasswordLow[mid] = passwordLow;
            }
            return ret;
        }

        /// <summary>
        /// Sends one logout for the level's group (EEPROM for levels 1 to 3, RAM and flash above).
        /// The download retries it while it returns KEY_SEQUENCE_NO_MATCH (not logged in at that
        /// group, nothing is sent) or LOGOUT_FAILED (no answer).
        /// </summary>
        public ReturnCode LogoutECU(byte mid, byte level, ComProps comProps)
        {
            CheckDsrSinceLastLogin();

            byte loggedInLevel;
            using (csLogin.EnterScope())
            {
                loggedInLevel = loginLevel[mid];
            }
            if (loggedInLevel == 0 || IsEepromLevel(loggedInLevel) != IsEepromLevel(level))
            {
                return ReturnCode.KEY_SEQUENCE_NO_MATCH;
            }

            byte logoutCommand = IsEepromLevel(level) ? Pcmd.LogoutFromEeprom.ToByte() : Pcmd.LogoutFromRamAndFlash.ToByte();
            byte pid = loggedInLevel == LevelOffVehicleTest ? PidOffVehicleTest : PidTester;
            var request = new J1587SendMessage(new byte[] { pid, ToEcu, mid, 1, logoutCommand }, 1);
            ReturnCode ret = SendReceive(request, mid, pid, comProps, 1, out J1587ReceiveMessage? reply,
                Pcmd.Acknowledge, Pcmd.CommandReject);
            if (ret == ReturnCode.ERR_COMM_RX_TIMEOUT)
            {
                return ReturnCode.LOGOUT_FAILED;
            }
            if (ret != ReturnCode.OK)
            {
                return ret;
            }

            byte answer = reply!.Message[4];
            if (answer == Pcmd.CommandReject.ToByte())
            {
                return ReturnCode.APCI_LOGOUT_INVALID_REQUEST;
            }
            if (answer != Pcmd.Acknowledge.ToByte())
            {
                log.Error("M2041 C0001:{0}", answer);
                return ReturnCode.APCI_LOGOUT_COMMAND_NOT_CONFIRMED;
            }

            ClearLoginState(mid);
            return ReturnCode.OK;
        }

        /// <summary>
        /// Puts the unit back in normal mode for the API. When DSR has been down since the last
        /// login, the unit's login state is unknown: DSRHasBeenDown is returned and nothing is
        /// sent. A unit not logged in is already in normal mode.
        /// </summary>
        public ReturnCode ExternalLogoutECU(byte mid, ComProps comProps)
        {
            if (CheckDsrSinceLastLogin())
            {
                return ReturnCode.DSRHasBeenDown;
            }

            byte loggedInLevel;
            using (csLogin.EnterScope())
            {
                loggedInLevel = loginLevel[mid];
            }
            if (loggedInLevel == 0)
            {
                return ReturnCode.Ok;
            }

            ReturnCode ret = ReturnCode.LOGOUT_FAILED;
            for (byte attempts = comProps.numberOfRetries; ret == ReturnCode.LOGOUT_FAILED && attempts > 0; attempts--)
            {
                ret = LogoutECU(mid, loggedInLevel, comProps);
            }
            return ret;
        }

        private ReturnCode EncryptedLogin(byte mid, byte pid, byte passwordHigh, byte passwordLow,
                                          J1587ReceiveMessage reply, ComProps comProps)
        {
            // The encryption data is what follows the command byte, up to the message length.
            byte[] encryptionData = reply.Message.Skip(5).Take(Math.Max(0, reply.Length - 5)).ToArray();
            byte encryptedHigh;
            byte encryptedLow;
            try
            {
                encryptedLoginCalculator.CalculateEncryptedLogin(passwordHigh, passwordLow, encryptionData,
                    out encryptedHigh, out encryptedLow);
            }
            catch (NotSupportedException ex)
            {
                log.Error("M2040 C0003:{0}", ex.Message);
                return ReturnCode.APCI_ENCRYPTED_LOGIN_NOT_SUPPORTED;
            }

            var request = new J1587SendMessage(new byte[] { pid, ToEcu, mid, 3, Pcmd.EncryptedLogin.ToByte(), encryptedHigh, encryptedLow }, 1);
            ReturnCode ret = SendReceive(request, mid, pid, comProps, comProps.numberOfRetries, out J1587ReceiveMessage? answer,
                Pcmd.Acknowledge, Pcmd.CommandReject);
            if (ret != ReturnCode.OK)
            {
                return ret;
            }
            if (answer!.Message[4] == Pcmd.CommandReject.ToByte())
            {
                return ReturnCode.APCI_LOGIN_INVALID_ENCRYPTED_PASSWORD;
            }
            if (answer.Message[4] != Pcmd.Acknowledge.ToByte())
            {
                log.Error("M2040 C0004:{0}", answer.Message[4]);
                return ReturnCode.APCI_ENCRYPTED_LOGIN_FAILED;
            }
            return ReturnCode.OK;
        }

        /// <summary>
        /// Sends the request and waits for one of the given answers from the unit, sending again
        /// while the unit does not answer and attempts remain.
        /// </summary>
        private ReturnCode SendReceive(J1587SendMessage request, byte mid, byte pid, ComProps comProps, byte attempts,
                                       out J1587ReceiveMessage? reply, params Pcmd[] answers)
        {
            MailboxFilter.Filter[] filters = answers
                .Select(a => new MailboxFilter(mid, ToEcu, pid, a.ToByte(), AnyValue).filter)
                .ToArray();

            reply = null;
            ReturnCode ret = ReturnCode.ERR_COMM_RX_TIMEOUT;
            for (int sent = 0; ret == ReturnCode.ERR_COMM_RX_TIMEOUT && sent < attempts; sent++)
            {
                ret = port.SendReceive(request, comProps.sendTimeout, filters, (byte)filters.Length,
                    comProps.receiveTimeout, out reply);
                if (progress != null && progress.IsActive())
                {
                    progress.MessageSent(request.MessageData[4], sent != 0);
                    progress.UpdateWorkDone();
                }
            }
            return ret;
        }

        /// <summary>
        /// Forgets every login when DSR has been down since the last check, because the units may
        /// have restarted. Returns whether it had been down.
        /// </summary>
        private bool CheckDsrSinceLastLogin()
        {
            ComStatus comStatus = new ComStatus();
            DSRHandler.Instance.GetCommunicationStatusForLogin(port.GetPortConnection(), ref comStatus);
            if (comStatus.dsrHasBeenDown == 0)
            {
                return false;
            }
            using (csLogin.EnterScope())
            {
                Array.Clear(loginLevel);
            }
            return true;
        }

        private static bool IsEepromLevel(byte level)
        {
            return level >= 1 && level <= 3;
        }
    }
}
