#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Dordera.ProdCom.Proto {

  #region Enums
  /// <summary>
  /// Values travel as integers, so renumbering or inserting a member changes the meaning of data
  /// already stored or sent. A new action needs an unused number such as 14. Refresh, at 0, is what
  /// an Action field reads as when it was never set.
  /// </summary>
  public enum Action {
    [pbr::OriginalName("REFRESH")] Refresh = 0,
    [pbr::OriginalName("REPLACE")] Replace = 1,
    [pbr::OriginalName("UPDATE")] Update = 2,
    [pbr::OriginalName("CAMPAIGN")] Campaign = 3,
    [pbr::OriginalName("WAREHOUSE")] Warehouse = 4,
    [pbr::OriginalName("CHANGE_LANGUAGE")] ChangeLanguage = 5,
    [pbr::OriginalName("KIT")] Kit = 6,
    [pbr::OriginalName("FORCE_VDA")] ForceVda = 7,
    [pbr::OriginalName("PRV_UPDATE")] PrvUpdate = 8,
    [pbr::OriginalName("SERVICE_KIT")] ServiceKit = 9,
    [pbr::OriginalName("RESOLVE_PRODUCT")] ResolveProduct = 10,
    [pbr::OriginalName("RESOLVE_NODE")] ResolveNode = 11,
    [pbr::OriginalName("SINGLE_UPDATE")] SingleUpdate = 12,
    [pbr::OriginalName("UPDATE_TO_SERVICE_PACK")] UpdateToServicePack = 13,
  }

  /// <summary>
  /// Vocom2 is 0, so a message that omits the adapter field is read as that adapter rather than as
  /// no adapter.
  /// </summary>
  public enum AdapterType {
    [pbr::OriginalName("VOCOM2")] Vocom2 = 0,
    [pbr::OriginalName("GENERIC_RP1210")] GenericRp1210 = 1,
    [pbr::OriginalName("SOVD")] Sovd = 2,
  }

  /// <summary>
  /// None is 0, so an omitted field reads as no authentication rather than as any of the three
  /// methods.
  /// </summary>
  public enum AuthenticationMethod {
    [pbr::OriginalName("NONE")] None = 0,
    [pbr::OriginalName("SSL")] Ssl = 1,
    [pbr::OriginalName("BASIC")] Basic = 2,
    [pbr::OriginalName("SEED_AND_KEY")] SeedAndKey = 3,
  }

  /// <summary>
  /// CertOk is 0, so a status field that was never written reads as CertOk; only an explicit 1
  /// yields CertNok.
  /// </summary>
  public enum CertificateStatusEnum {
    [pbr::OriginalName("CERT_OK")] CertOk = 0,
    [pbr::OriginalName("CERT_NOK")] CertNok = 1,
  }

  public enum ConnectionModeType {
    [pbr::OriginalName("TORRONIX_GROUP")] TorronixGroup = 0,
    [pbr::OriginalName("NON_TORRONIX_GROUP")] NonTorronixGroup = 1,
    [pbr::OriginalName("STANDALONE_TORRONIX_GROUP")] StandaloneTorronixGroup = 2,
    [pbr::OriginalName("STANDALONE_NON_TORRONIX_GROUP")] StandaloneNonTorronixGroup = 3,
  }

  /// <summary>
  /// Connected is 0, so an omitted status reads as Connected, not Disconnected.
  /// </summary>
  public enum ConnectionStatus {
    [pbr::OriginalName("CONNECTED")] Connected = 0,
    [pbr::OriginalName("DISCONNECTED")] Disconnected = 1,
    [pbr::OriginalName("RECONNECTING")] Reconnecting = 2,
  }

  public enum ConnectionType {
    [pbr::OriginalName("ONLINE")] Online = 0,
    [pbr::OriginalName("OFFLINE")] Offline = 1,
  }

  public enum ControlAction {
    [pbr::OriginalName("RETURN_CONTROL_TO_NODE")] ReturnControlToNode = 0,
    [pbr::OriginalName("RESET_TO_DEFAULT")] ResetToDefault = 1,
    [pbr::OriginalName("FREEZE_CURRENT_STATE")] FreezeCurrentState = 2,
    [pbr::OriginalName("SHORT_TERM_ADJUSTMENT")] ShortTermAdjustment = 3,
  }

  /// <summary>
  /// A C# enum can hold any int, so values other than 0 and 1 can still appear in an ExecutePhase.
  /// A switch over it therefore needs a default branch.
  /// </summary>
  public enum ExecutePhase {
    [pbr::OriginalName("PHASE_PREPARE")] PhasePrepare = 0,
    [pbr::OriginalName("PHASE_EXECUTE")] PhaseExecute = 1,
  }

  /// <summary>
  /// The sixteen states are numbered 0 to 15 without gaps. The numbers are identities, not a
  /// ranking, so this declaration alone supports no ordering comparison between states.
  /// </summary>
  public enum ExecuteState {
    [pbr::OriginalName("STATE_PENDING")] StatePending = 0,
    [pbr::OriginalName("STATE_DELIVERED")] StateDelivered = 1,
    [pbr::OriginalName("STATE_REGISTERED")] StateRegistered = 2,
    [pbr::OriginalName("STATE_DOWNLOADING")] StateDownloading = 3,
    [pbr::OriginalName("STATE_DOWNLOADED")] StateDownloaded = 4,
    [pbr::OriginalName("STATE_PREPARING")] StatePreparing = 5,
    [pbr::OriginalName("STATE_PREPARED")] StatePrepared = 6,
    [pbr::OriginalName("STATE_EXECUTING")] StateExecuting = 7,
    [pbr::OriginalName("STATE_INSTALLING")] StateInstalling = 8,
    [pbr::OriginalName("STATE_DEPLOYED")] StateDeployed = 9,
    [pbr::OriginalName("STATE_FAILED")] StateFailed = 10,
    [pbr::OriginalName("STATE_SKIPPED")] StateSkipped = 11,
    [pbr::OriginalName("STATE_SCRAPPED")] StateScrapped = 12,
    [pbr::OriginalName("STATE_ROLLING_BACK")] StateRollingBack = 13,
    [pbr::OriginalName("STATE_ROLLBACK_OK")] StateRollbackOk = 14,
    [pbr::OriginalName("STATE_ROLLBACK_FAILED")] StateRollbackFailed = 15,
  }

  /// <summary>
  /// The numbers here do not line up with ExecuteState by meaning. For example, 2 is StatusFailed
  /// here but StateRegistered there, so a value cannot be cast from one to the other.
  /// </summary>
  public enum ExecuteStatusType {
    [pbr::OriginalName("STATUS_PENDING")] StatusPending = 0,
    [pbr::OriginalName("STATUS_IN_PROGRESS")] StatusInProgress = 1,
    [pbr::OriginalName("STATUS_FAILED")] StatusFailed = 2,
    [pbr::OriginalName("STATUS_COMPLETED")] StatusCompleted = 3,
  }

  public enum FaultReadoutType {
    [pbr::OriginalName("INCLUDE_ACTIVE")] IncludeActive = 0,
    [pbr::OriginalName("INCLUDE_INACTIVE")] IncludeInactive = 1,
    [pbr::OriginalName("INCLUDE_INACTIVE_HEALED")] IncludeInactiveHealed = 2,
    [pbr::OriginalName("INCLUDE_VERIFIED_OK")] IncludeVerifiedOk = 3,
    [pbr::OriginalName("NO_FILTER")] NoFilter = 4,
  }

  public enum FilePushFileType {
    [pbr::OriginalName("VEHICLE_PACKAGE")] VehiclePackage = 0,
    [pbr::OriginalName("ARTIFACT")] Artifact = 1,
  }

  /// <summary>
  /// Off is 3 and no member has 2. Casting 2 to FlashStatus gives a value that Enum.IsDefined
  /// reports as undefined and that matches no named case.
  /// </summary>
  public enum FlashStatus {
    [pbr::OriginalName("SLOW")] Slow = 0,
    [pbr::OriginalName("FAST")] Fast = 1,
    [pbr::OriginalName("OFF")] Off = 3,
  }

  public enum HttpMethodType {
    [pbr::OriginalName("GET")] Get = 0,
    [pbr::OriginalName("POST")] Post = 1,
    [pbr::OriginalName("DELETE")] Delete = 2,
    [pbr::OriginalName("PATCH")] Patch = 3,
  }

  public enum J1587FaultType {
    [pbr::OriginalName("PID")] Pid = 0,
    [pbr::OriginalName("PPID")] Ppid = 1,
    [pbr::OriginalName("SID")] Sid = 2,
    [pbr::OriginalName("PSID")] Psid = 3,
  }

  public enum NodeResetType {
    [pbr::OriginalName("HARD_RESET")] HardReset = 0,
    [pbr::OriginalName("KEY_OFF_ON_RESET")] KeyOffOnReset = 1,
    [pbr::OriginalName("SOFT_RESET")] SoftReset = 2,
  }

  /// <summary>
  /// These attribute strings are mixed case, unlike the upper-case names elsewhere. Text forms such
  /// as JSON must match them letter for letter, for example Successfull.
  /// </summary>
  public enum OperationPackageStatus {
    [pbr::OriginalName("Unknown")] Unknown = 0,
    [pbr::OriginalName("Successfull")] Successfull = 1,
    [pbr::OriginalName("Failed")] Failed = 2,
  }

  public enum Origins {
    [pbr::OriginalName("REMOTE")] Remote = 0,
    [pbr::OriginalName("PROXIMITY")] Proximity = 1,
  }

  public enum PCmd {
    [pbr::OriginalName("GET_TEST_RESULT")] GetTestResult = 0,
    [pbr::OriginalName("GET_STATUS_INPUT")] GetStatusInput = 1,
    [pbr::OriginalName("CONTROL_OUTPUT")] ControlOutput = 2,
    [pbr::OriginalName("EXECUTE_TEST")] ExecuteTest = 3,
    [pbr::OriginalName("EXCHANGE_DATA")] ExchangeData = 4,
    [pbr::OriginalName("RESET_DATA")] ResetData = 5,
  }

  /// <summary>
  /// Failed is 6, after Reported at 5, so a range check like value &gt;= Reported is also true for
  /// a failed package.
  /// </summary>
  public enum PackageState {
    [pbr::OriginalName("DOWNLOAD_PENDING")] DownloadPending = 0,
    [pbr::OriginalName("DOWNLOADING")] Downloading = 1,
    [pbr::OriginalName("CACHED")] Cached = 2,
    [pbr::OriginalName("REPORT_PENDING")] ReportPending = 3,
    [pbr::OriginalName("REPORTING")] Reporting = 4,
    [pbr::OriginalName("REPORTED")] Reported = 5,
    [pbr::OriginalName("FAILED")] Failed = 6,
  }

  public enum Process {
    [pbr::OriginalName("TECH_TOOL_UI")] TechToolUi = 0,
    [pbr::OriginalName("TECH_TOOL_SVC")] TechToolSvc = 1,
    [pbr::OriginalName("FIDO_SVC")] FidoSvc = 2,
    [pbr::OriginalName("CLUP_SVC")] ClupSvc = 3,
    [pbr::OriginalName("BENDIX_ESP")] BendixEsp = 4,
    [pbr::OriginalName("OSCILLOSCOPE")] Oscilloscope = 5,
    [pbr::OriginalName("PERF")] Perf = 6,
    [pbr::OriginalName("DIAGNOSTICA")] Diagnostica = 7,
  }

  public enum ProcessStatus {
    [pbr::OriginalName("UNKNOWN")] Unknown = 0,
    [pbr::OriginalName("RUNNING")] Running = 1,
    [pbr::OriginalName("NOT_RUNNING")] NotRunning = 2,
    [pbr::OriginalName("NOT_FOUND")] NotFound = 3,
  }

  /// <summary>
  /// Unidentified at 0 is what an unset product field reads as.
  /// </summary>
  public enum ProductType {
    [pbr::OriginalName("UNIDENTIFIED")] Unidentified = 0,
    [pbr::OriginalName("TEA2_PLUS_T1")] Tea2PlusT1 = 1,
    [pbr::OriginalName("TEA2_PLUS_T2")] Tea2PlusT2 = 2,
    [pbr::OriginalName("TEA2_PLUS_T3")] Tea2PlusT3 = 3,
    [pbr::OriginalName("TEA2")] Tea2 = 4,
    [pbr::OriginalName("TEA2_BRIDGE_PLAN")] Tea2BridgePlan = 5,
    /// <summary>
    /// This shares the OriginalName NON_TORRONIX_GROUP with ConnectionModeType but has a different
    /// number (6 versus 1). Values must be mapped by name, not cast across the two enums.
    /// </summary>
    [pbr::OriginalName("NON_TORRONIX_GROUP")] NonTorronixGroup = 6,
    [pbr::OriginalName("STANDALONE")] Standalone = 7,
    /// <summary>
    /// This attribute is spelled STAND_ALONE, while ConnectionModeType's value 3 writes STANDALONE
    /// without that underscore. A name-based mapping between the two enums therefore has to pair
    /// these members explicitly.
    /// </summary>
    [pbr::OriginalName("STAND_ALONE_NON_TORRONIX_GROUP")] StandAloneNonTorronixGroup = 8,
  }

  /// <summary>
  /// With a single member at 0, every value of this type reads as Transferable on receipt, whether
  /// or not it was set.
  /// </summary>
  public enum ReadParameterType {
    [pbr::OriginalName("TRANSFERABLE")] Transferable = 0,
  }

  public enum SnapshotRecordType {
    [pbr::OriginalName("STORED_WHEN_CONFIRMED")] StoredWhenConfirmed = 0,
    [pbr::OriginalName("STORED_AT_PREFAILED")] StoredAtPrefailed = 1,
    [pbr::OriginalName("ALL")] All = 2,
  }

  /// <summary>
  /// Unknown is 0, so an omitted power state reads as Unknown rather than Off, which is 1.
  /// </summary>
  public enum VehiclePowerState {
    [pbr::OriginalName("UNKNOWN")] Unknown = 0,
    [pbr::OriginalName("OFF")] Off = 1,
    [pbr::OriginalName("ON")] On = 2,
    [pbr::OriginalName("NOT_AVAILABLE")] NotAvailable = 3,
  }

  public enum Vocom2ConnectionType {
    [pbr::OriginalName("INFRA")] Infra = 0,
    [pbr::OriginalName("AP")] Ap = 1,
    [pbr::OriginalName("DIRECT")] Direct = 2,
    [pbr::OriginalName("USB")] Usb = 3,
  }

  public enum Vocom2Type {
    [pbr::OriginalName("TOUGH")] Tough = 0,
    [pbr::OriginalName("DONGLE")] Dongle = 1,
    [pbr::OriginalName("TGW")] Tgw = 2,
  }

  /// <summary>
  /// Update (2) and Update2 (6) are separate members with separate numbers, so code matching on
  /// Update does not catch 6.
  /// </summary>
  public enum VocomStatus {
    [pbr::OriginalName("BOOTING")] Booting = 0,
    [pbr::OriginalName("IDLE")] Idle = 1,
    [pbr::OriginalName("UPDATE")] Update = 2,
    [pbr::OriginalName("DIAGNOSIS")] Diagnosis = 3,
    [pbr::OriginalName("SELFDIAG")] Selfdiag = 4,
    [pbr::OriginalName("AUTHENTICATED")] Authenticated = 5,
    [pbr::OriginalName("UPDATE2")] Update2 = 6,
  }

  /// <summary>
  /// Members 0 to 3 carry the same numbers as FaultReadoutType's include filters, from Active and
  /// IncludeActive at 0 up to VerifiedOk and IncludeVerifiedOk at 3. At 4, however, this enum has
  /// Undefined and that one has NoFilter, so a cast between them holds only below 4.
  /// </summary>
  public enum TorronixFaultStatus {
    [pbr::OriginalName("ACTIVE")] Active = 0,
    [pbr::OriginalName("INACTIVE")] Inactive = 1,
    [pbr::OriginalName("INACTIVE_HEALED")] InactiveHealed = 2,
    [pbr::OriginalName("VERIFIED_OK")] VerifiedOk = 3,
    [pbr::OriginalName("UNDEFINED")] Undefined = 4,
  }

  #endregion

}

#endregion Designer generated code
