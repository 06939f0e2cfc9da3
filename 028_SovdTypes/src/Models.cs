namespace Sovd.Types
{
  #pragma warning disable // Disable all warnings

  [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
  public enum NullableOfRegistrationFailedReasons
  {
    [System.Runtime.Serialization.EnumMember(Value = @"None")]
    None = 0,
    [System.Runtime.Serialization.EnumMember(Value = @"ImsiUnknown")]
    ImsiUnknown = 1,
    [System.Runtime.Serialization.EnumMember(Value = @"IllegalUe")]
    IllegalUe = 2,
    [System.Runtime.Serialization.EnumMember(Value = @"ImeiNotAccepted")]
    ImeiNotAccepted = 3,
    [System.Runtime.Serialization.EnumMember(Value = @"IllegalMe")]
    IllegalMe = 4,
    [System.Runtime.Serialization.EnumMember(Value = @"EpsServicesNotAllowed")]
    EpsServicesNotAllowed = 5,
    [System.Runtime.Serialization.EnumMember(Value = @"EpsServicesAndNonEpsServicesNotAllowed")]
    EpsServicesAndNonEpsServicesNotAllowed = 6,
    [System.Runtime.Serialization.EnumMember(Value = @"UeIdentityCannotBeDerivedByNetwork")]
    UeIdentityCannotBeDerivedByNetwork = 7,
    [System.Runtime.Serialization.EnumMember(Value = @"ImplicitlyDetached")]
    ImplicitlyDetached = 8,
    [System.Runtime.Serialization.EnumMember(Value = @"PlmnNotAllowed")]
    PlmnNotAllowed = 9,
    [System.Runtime.Serialization.EnumMember(Value = @"TrackingAreNotAllowed")]
    TrackingAreNotAllowed = 10,
    [System.Runtime.Serialization.EnumMember(Value = @"RoamingNotAllowedInThisTrackingArea")]
    RoamingNotAllowedInThisTrackingArea = 11,
    [System.Runtime.Serialization.EnumMember(Value = @"EpsServicesNotAllowedInThisPlmn")]
    EpsServicesNotAllowedInThisPlmn = 12,
    [System.Runtime.Serialization.EnumMember(Value = @"NoSuitableCellsInTrackingArea")]
    NoSuitableCellsInTrackingArea = 13,
    [System.Runtime.Serialization.EnumMember(Value = @"MscTemporarilyNotReachable")]
    MscTemporarilyNotReachable = 14,
    [System.Runtime.Serialization.EnumMember(Value = @"NetworkFailure_PLMN")]
    NetworkFailure_PLMN = 15,
    [System.Runtime.Serialization.EnumMember(Value = @"CsDomainNotAvailable")]
    CsDomainNotAvailable = 16,
    [System.Runtime.Serialization.EnumMember(Value = @"EsmFailure")]
    EsmFailure = 17,
    [System.Runtime.Serialization.EnumMember(Value = @"MacFailure")]
    MacFailure = 18,
    [System.Runtime.Serialization.EnumMember(Value = @"SynchFailure")]
    SynchFailure = 19,
    [System.Runtime.Serialization.EnumMember(Value = @"Congestion")]
    Congestion = 20,
    [System.Runtime.Serialization.EnumMember(Value = @"UeSecurityCapabilitiesMismatch")]
    UeSecurityCapabilitiesMismatch = 21,
    [System.Runtime.Serialization.EnumMember(Value = @"SecurityModeRejected_Unspecified")]
    SecurityModeRejected_Unspecified = 22,
    [System.Runtime.Serialization.EnumMember(Value = @"NotAuthorizedForThisCsg")]
    NotAuthorizedForThisCsg = 23,
    [System.Runtime.Serialization.EnumMember(Value = @"NonEpsAuthenticationUnacceptable")]
    NonEpsAuthenticationUnacceptable = 24,
    [System.Runtime.Serialization.EnumMember(Value = @"MissingOrUnknownApn")]
    MissingOrUnknownApn = 25,
    [System.Runtime.Serialization.EnumMember(Value = @"UnknownPdnType")]
    UnknownPdnType = 26,
    [System.Runtime.Serialization.EnumMember(Value = @"UserAuthenticationOrAuthorizationFailed")]
    UserAuthenticationOrAuthorizationFailed = 27,
    [System.Runtime.Serialization.EnumMember(Value = @"RequestRejectedByServingGwOrPdnGw")]
    RequestRejectedByServingGwOrPdnGw = 28,
    [System.Runtime.Serialization.EnumMember(Value = @"RequestRejected_Unspecified")]
    RequestRejected_Unspecified = 29,
    [System.Runtime.Serialization.EnumMember(Value = @"ServiceOptionNotSupported")]
    ServiceOptionNotSupported = 30,
    [System.Runtime.Serialization.EnumMember(Value = @"RequestedServiceOptionNotSubscribed")]
    RequestedServiceOptionNotSubscribed = 31,
    [System.Runtime.Serialization.EnumMember(Value = @"ServiceOptionTemporarilyOutOfOrder")]
    ServiceOptionTemporarilyOutOfOrder = 32,
    [System.Runtime.Serialization.EnumMember(Value = @"PtiAlreadyInUse")]
    PtiAlreadyInUse = 33,
    [System.Runtime.Serialization.EnumMember(Value = @"RegularDeactivation")]
    RegularDeactivation = 34,
    [System.Runtime.Serialization.EnumMember(Value = @"EpsQosNotAccepted")]
    EpsQosNotAccepted = 35,
    [System.Runtime.Serialization.EnumMember(Value = @"NetworkFailure_EMS")]
    NetworkFailure_EMS = 36,
    [System.Runtime.Serialization.EnumMember(Value = @"ReactivationRequested")]
    ReactivationRequested = 37,
    [System.Runtime.Serialization.EnumMember(Value = @"NoEpsBearerContextActivated")]
    NoEpsBearerContextActivated = 38,
    [System.Runtime.Serialization.EnumMember(Value = @"SemanticErrorInTheTftOperation")]
    SemanticErrorInTheTftOperation = 39,
    [System.Runtime.Serialization.EnumMember(Value = @"SyntacticalErrorInTheTftOperation")]
    SyntacticalErrorInTheTftOperation = 40,
    [System.Runtime.Serialization.EnumMember(Value = @"InvalidEpsBearerIdentity")]
    InvalidEpsBearerIdentity = 41,
    [System.Runtime.Serialization.EnumMember(Value = @"SemanticErrorInThePacketFilter")]
    SemanticErrorInThePacketFilter = 42,
    [System.Runtime.Serialization.EnumMember(Value = @"SyntacticalErrorInThePacketFilter")]
    SyntacticalErrorInThePacketFilter = 43,
    [System.Runtime.Serialization.EnumMember(Value = @"PtiMismatch")]
    PtiMismatch = 44,
    [System.Runtime.Serialization.EnumMember(Value = @"LastPdnDisconnectionNotAllowed")]
    LastPdnDisconnectionNotAllowed = 45,
    [System.Runtime.Serialization.EnumMember(Value = @"PdnTypeIpv4OnlyAllowed")]
    PdnTypeIpv4OnlyAllowed = 46,
    [System.Runtime.Serialization.EnumMember(Value = @"PdnTypeIpv6OnlyAllowed")]
    PdnTypeIpv6OnlyAllowed = 47,
    [System.Runtime.Serialization.EnumMember(Value = @"SingleAddressBearerOnlyAllowed")]
    SingleAddressBearerOnlyAllowed = 48,
    [System.Runtime.Serialization.EnumMember(Value = @"EsmInformationNotReceived")]
    EsmInformationNotReceived = 49,
    [System.Runtime.Serialization.EnumMember(Value = @"PdnConnectionDoesNotExist")]
    PdnConnectionDoesNotExist = 50,
    [System.Runtime.Serialization.EnumMember(Value = @"MultiplePdnConnectionsForAGivenApnNotAllowed")]
    MultiplePdnConnectionsForAGivenApnNotAllowed = 51,
    [System.Runtime.Serialization.EnumMember(Value = @"CollisionWithNetworkInitiatedRequest")]
    CollisionWithNetworkInitiatedRequest = 52,
    [System.Runtime.Serialization.EnumMember(Value = @"PdnTypeIpv4v6OnlyAllowed")]
    PdnTypeIpv4v6OnlyAllowed = 53,
    [System.Runtime.Serialization.EnumMember(Value = @"PdnTypeNonIpOnlyAllowed")]
    PdnTypeNonIpOnlyAllowed = 54,
    [System.Runtime.Serialization.EnumMember(Value = @"UnsupportedQciValue")]
    UnsupportedQciValue = 55,
    [System.Runtime.Serialization.EnumMember(Value = @"BearerHandlingNotSupported")]
    BearerHandlingNotSupported = 56,
    [System.Runtime.Serialization.EnumMember(Value = @"PdnTypeEthernetOnlyAllowed")]
    PdnTypeEthernetOnlyAllowed = 57,
    [System.Runtime.Serialization.EnumMember(Value = @"MaximumNumberOfEpsBearersReached")]
    MaximumNumberOfEpsBearersReached = 58,
    [System.Runtime.Serialization.EnumMember(Value = @"RequestedApnNotSupportedInCurrentRatAndPlmnCombination")]
    RequestedApnNotSupportedInCurrentRatAndPlmnCombination = 59,
    [System.Runtime.Serialization.EnumMember(Value = @"InvalidPtiValue")]
    InvalidPtiValue = 60,
    [System.Runtime.Serialization.EnumMember(Value = @"SemanticallyIncorrectMessage")]
    SemanticallyIncorrectMessage = 61,
    [System.Runtime.Serialization.EnumMember(Value = @"InvalidMandatoryInformation")]
    InvalidMandatoryInformation = 62,
    [System.Runtime.Serialization.EnumMember(Value = @"MessageTypeNonExistentOrNotImplemented")]
    MessageTypeNonExistentOrNotImplemented = 63,
    [System.Runtime.Serialization.EnumMember(Value = @"MessageTypeNotCompatibleWithProtocolState")]
    MessageTypeNotCompatibleWithProtocolState = 64,
    [System.Runtime.Serialization.EnumMember(Value = @"InformationElementNonExistentOrNotImplemented")]
    InformationElementNonExistentOrNotImplemented = 65,
    [System.Runtime.Serialization.EnumMember(Value = @"ConditionalIeError")]
    ConditionalIeError = 66,
    [System.Runtime.Serialization.EnumMember(Value = @"MessageNotCompatibleWithProtocolState")]
    MessageNotCompatibleWithProtocolState = 67,
    [System.Runtime.Serialization.EnumMember(Value = @"ProtocolError_Unspecified")]
    ProtocolError_Unspecified = 68,
    [System.Runtime.Serialization.EnumMember(Value = @"ApnRestrictionValueIncompatibleWithActiveEpsBearerContext")]
    ApnRestrictionValueIncompatibleWithActiveEpsBearerContext = 69,
    [System.Runtime.Serialization.EnumMember(Value = @"MultipleAccessesToAPdnConnectionNotAllowed")]
    MultipleAccessesToAPdnConnectionNotAllowed = 70,
  }

  [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
  public enum NullableOfTriggerConditionType
  {
    [System.Runtime.Serialization.EnumMember(Value = @"enterRange")]
    EnterRange = 0,
    [System.Runtime.Serialization.EnumMember(Value = @"leaveRange")]
    LeaveRange = 1,
    [System.Runtime.Serialization.EnumMember(Value = @"onChange")]
    OnChange = 2,
    [System.Runtime.Serialization.EnumMember(Value = @"onChangeTo")]
    OnChangeTo = 3,
  }

  [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
  public enum RegistrationFailedReasons
  {
    [System.Runtime.Serialization.EnumMember(Value = @"None")]
    None = 0,
    [System.Runtime.Serialization.EnumMember(Value = @"ImsiUnknown")]
    ImsiUnknown = 1,
    [System.Runtime.Serialization.EnumMember(Value = @"IllegalUe")]
    IllegalUe = 2,
    [System.Runtime.Serialization.EnumMember(Value = @"ImeiNotAccepted")]
    ImeiNotAccepted = 3,
    [System.Runtime.Serialization.EnumMember(Value = @"IllegalMe")]
    IllegalMe = 4,
    [System.Runtime.Serialization.EnumMember(Value = @"EpsServicesNotAllowed")]
    EpsServicesNotAllowed = 5,
    [System.Runtime.Serialization.EnumMember(Value = @"EpsServicesAndNonEpsServicesNotAllowed")]
    EpsServicesAndNonEpsServicesNotAllowed = 6,
    [System.Runtime.Serialization.EnumMember(Value = @"UeIdentityCannotBeDerivedByNetwork")]
    UeIdentityCannotBeDerivedByNetwork = 7,
    [System.Runtime.Serialization.EnumMember(Value = @"ImplicitlyDetached")]
    ImplicitlyDetached = 8,
    [System.Runtime.Serialization.EnumMember(Value = @"PlmnNotAllowed")]
    PlmnNotAllowed = 9,
    [System.Runtime.Serialization.EnumMember(Value = @"TrackingAreNotAllowed")]
    TrackingAreNotAllowed = 10,
    [System.Runtime.Serialization.EnumMember(Value = @"RoamingNotAllowedInThisTrackingArea")]
    RoamingNotAllowedInThisTrackingArea = 11,
    [System.Runtime.Serialization.EnumMember(Value = @"EpsServicesNotAllowedInThisPlmn")]
    EpsServicesNotAllowedInThisPlmn = 12,
    [System.Runtime.Serialization.EnumMember(Value = @"NoSuitableCellsInTrackingArea")]
    NoSuitableCellsInTrackingArea = 13,
    [System.Runtime.Serialization.EnumMember(Value = @"MscTemporarilyNotReachable")]
    MscTemporarilyNotReachable = 14,
    [System.Runtime.Serialization.EnumMember(Value = @"NetworkFailure_PLMN")]
    NetworkFailure_PLMN = 15,
    [System.Runtime.Serialization.EnumMember(Value = @"CsDomainNotAvailable")]
    CsDomainNotAvailable = 16,
    [System.Runtime.Serialization.EnumMember(Value = @"EsmFailure")]
    EsmFailure = 17,
    [System.Runtime.Serialization.EnumMember(Value = @"MacFailure")]
    MacFailure = 18,
    [System.Runtime.Serialization.EnumMember(Value = @"SynchFailure")]
    SynchFailure = 19,
    [System.Runtime.Serialization.EnumMember(Value = @"Congestion")]
    Congestion = 20,
    [System.Runtime.Serialization.EnumMember(Value = @"UeSecurityCapabilitiesMismatch")]
    UeSecurityCapabilitiesMismatch = 21,
    [System.Runtime.Serialization.EnumMember(Value = @"SecurityModeRejected_Unspecified")]
    SecurityModeRejected_Unspecified = 22,
    [System.Runtime.Serialization.EnumMember(Value = @"NotAuthorizedForThisCsg")]
    NotAuthorizedForThisCsg = 23,
    [System.Runtime.Serialization.EnumMember(Value = @"NonEpsAuthenticationUnacceptable")]
    NonEpsAuthenticationUnacceptable = 24,
    [System.Runtime.Serialization.EnumMember(Value = @"MissingOrUnknownApn")]
    MissingOrUnknownApn = 25,
    [System.Runtime.Serialization.EnumMember(Value = @"UnknownPdnType")]
    UnknownPdnType = 26,
    [System.Runtime.Serialization.EnumMember(Value = @"UserAuthenticationOrAuthorizationFailed")]
    UserAuthenticationOrAuthorizationFailed = 27,
    [System.Runtime.Serialization.EnumMember(Value = @"RequestRejectedByServingGwOrPdnGw")]
    RequestRejectedByServingGwOrPdnGw = 28,
    [System.Runtime.Serialization.EnumMember(Value = @"RequestRejected_Unspecified")]
    RequestRejected_Unspecified = 29,
    [System.Runtime.Serialization.EnumMember(Value = @"ServiceOptionNotSupported")]
    ServiceOptionNotSupported = 30,
    [System.Runtime.Serialization.EnumMember(Value = @"RequestedServiceOptionNotSubscribed")]
    RequestedServiceOptionNotSubscribed = 31,
    [System.Runtime.Serialization.EnumMember(Value = @"ServiceOptionTemporarilyOutOfOrder")]
    ServiceOptionTemporarilyOutOfOrder = 32,
    [System.Runtime.Serialization.EnumMember(Value = @"PtiAlreadyInUse")]
    PtiAlreadyInUse = 33,
    [System.Runtime.Serialization.EnumMember(Value = @"RegularDeactivation")]
    RegularDeactivation = 34,
    [System.Runtime.Serialization.EnumMember(Value = @"EpsQosNotAccepted")]
    EpsQosNotAccepted = 35,
    [System.Runtime.Serialization.EnumMember(Value = @"NetworkFailure_EMS")]
    NetworkFailure_EMS = 36,
    [System.Runtime.Serialization.EnumMember(Value = @"ReactivationRequested")]
    ReactivationRequested = 37,
    [System.Runtime.Serialization.EnumMember(Value = @"NoEpsBearerContextActivated")]
    NoEpsBearerContextActivated = 38,
    [System.Runtime.Serialization.EnumMember(Value = @"SemanticErrorInTheTftOperation")]
    SemanticErrorInTheTftOperation = 39,
    [System.Runtime.Serialization.EnumMember(Value = @"SyntacticalErrorInTheTftOperation")]
    SyntacticalErrorInTheTftOperation = 40,
    [System.Runtime.Serialization.EnumMember(Value = @"InvalidEpsBearerIdentity")]
    InvalidEpsBearerIdentity = 41,
    [System.Runtime.Serialization.EnumMember(Value = @"SemanticErrorInThePacketFilter")]
    SemanticErrorInThePacketFilter = 42,
    [System.Runtime.Serialization.EnumMember(Value = @"SyntacticalErrorInThePacketFilter")]
    SyntacticalErrorInThePacketFilter = 43,
    [System.Runtime.Serialization.EnumMember(Value = @"PtiMismatch")]
    PtiMismatch = 44,
    [System.Runtime.Serialization.EnumMember(Value = @"LastPdnDisconnectionNotAllowed")]
    LastPdnDisconnectionNotAllowed = 45,
    [System.Runtime.Serialization.EnumMember(Value = @"PdnTypeIpv4OnlyAllowed")]
    PdnTypeIpv4OnlyAllowed = 46,
    [System.Runtime.Serialization.EnumMember(Value = @"PdnTypeIpv6OnlyAllowed")]
    PdnTypeIpv6OnlyAllowed = 47,
    [System.Runtime.Serialization.EnumMember(Value = @"SingleAddressBearerOnlyAllowed")]
    SingleAddressBearerOnlyAllowed = 48,
    [System.Runtime.Serialization.EnumMember(Value = @"EsmInformationNotReceived")]
    EsmInformationNotReceived = 49,
    [System.Runtime.Serialization.EnumMember(Value = @"PdnConnectionDoesNotExist")]
    PdnConnectionDoesNotExist = 50,
    [System.Runtime.Serialization.EnumMember(Value = @"MultiplePdnConnectionsForAGivenApnNotAllowed")]
    MultiplePdnConnectionsForAGivenApnNotAllowed = 51,
    [System.Runtime.Serialization.EnumMember(Value = @"CollisionWithNetworkInitiatedRequest")]
    CollisionWithNetworkInitiatedRequest = 52,
    [System.Runtime.Serialization.EnumMember(Value = @"PdnTypeIpv4v6OnlyAllowed")]
    PdnTypeIpv4v6OnlyAllowed = 53,
    [System.Runtime.Serialization.EnumMember(Value = @"PdnTypeNonIpOnlyAllowed")]
    PdnTypeNonIpOnlyAllowed = 54,
    [System.Runtime.Serialization.EnumMember(Value = @"UnsupportedQciValue")]
    UnsupportedQciValue = 55,
    [System.Runtime.Serialization.EnumMember(Value = @"BearerHandlingNotSupported")]
    BearerHandlingNotSupported = 56,
    [System.Runtime.Serialization.EnumMember(Value = @"PdnTypeEthernetOnlyAllowed")]
    PdnTypeEthernetOnlyAllowed = 57,
    [System.Runtime.Serialization.EnumMember(Value = @"MaximumNumberOfEpsBearersReached")]
    MaximumNumberOfEpsBearersReached = 58,
    [System.Runtime.Serialization.EnumMember(Value = @"RequestedApnNotSupportedInCurrentRatAndPlmnCombination")]
    RequestedApnNotSupportedInCurrentRatAndPlmnCombination = 59,
    [System.Runtime.Serialization.EnumMember(Value = @"InvalidPtiValue")]
    InvalidPtiValue = 60,
    [System.Runtime.Serialization.EnumMember(Value = @"SemanticallyIncorrectMessage")]
    SemanticallyIncorrectMessage = 61,
    [System.Runtime.Serialization.EnumMember(Value = @"InvalidMandatoryInformation")]
    InvalidMandatoryInformation = 62,
    [System.Runtime.Serialization.EnumMember(Value = @"MessageTypeNonExistentOrNotImplemented")]
    MessageTypeNonExistentOrNotImplemented = 63,
    [System.Runtime.Serialization.EnumMember(Value = @"MessageTypeNotCompatibleWithProtocolState")]
    MessageTypeNotCompatibleWithProtocolState = 64,
    [System.Runtime.Serialization.EnumMember(Value = @"InformationElementNonExistentOrNotImplemented")]
    InformationElementNonExistentOrNotImplemented = 65,
    [System.Runtime.Serialization.EnumMember(Value = @"ConditionalIeError")]
    ConditionalIeError = 66,
    [System.Runtime.Serialization.EnumMember(Value = @"MessageNotCompatibleWithProtocolState")]
    MessageNotCompatibleWithProtocolState = 67,
    [System.Runtime.Serialization.EnumMember(Value = @"ProtocolError_Unspecified")]
    ProtocolError_Unspecified = 68,
    [System.Runtime.Serialization.EnumMember(Value = @"ApnRestrictionValueIncompatibleWithActiveEpsBearerContext")]
    ApnRestrictionValueIncompatibleWithActiveEpsBearerContext = 69,
    [System.Runtime.Serialization.EnumMember(Value = @"MultipleAccessesToAPdnConnectionNotAllowed")]
    MultipleAccessesToAPdnConnectionNotAllowed = 70,
  }

  /// <summary>
  /// Current execution status.
  /// </summary>
  [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
  public enum Response10Status
  {
    [System.Runtime.Serialization.EnumMember(Value = @"running")]
    Running = 0,
    [System.Runtime.Serialization.EnumMember(Value = @"completed")]
    Completed = 1,
    [System.Runtime.Serialization.EnumMember(Value = @"failed")]
    Failed = 2,
    [System.Runtime.Serialization.EnumMember(Value = @"stopped")]
    Stopped = 3,
  }

  /// <summary>
  /// Current execution status.
  /// </summary>
  [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
  public enum Response11Status
  {
    [System.Runtime.Serialization.EnumMember(Value = @"running")]
    Running = 0,
    [System.Runtime.Serialization.EnumMember(Value = @"completed")]
    Completed = 1,
    [System.Runtime.Serialization.EnumMember(Value = @"failed")]
    Failed = 2,
    [System.Runtime.Serialization.EnumMember(Value = @"stopped")]
    Stopped = 3,
  }

  /// <summary>
  /// Current execution status.
  /// </summary>
  [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
  public enum Response13Status
  {
    [System.Runtime.Serialization.EnumMember(Value = @"running")]
    Running = 0,
    [System.Runtime.Serialization.EnumMember(Value = @"completed")]
    Completed = 1,
    [System.Runtime.Serialization.EnumMember(Value = @"failed")]
    Failed = 2,
    [System.Runtime.Serialization.EnumMember(Value = @"stopped")]
    Stopped = 3,
  }

  /// <summary>
  /// Current execution status.
  /// </summary>
  [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
  public enum Response14Status
  {
    [System.Runtime.Serialization.EnumMember(Value = @"running")]
    Running = 0,
    [System.Runtime.Serialization.EnumMember(Value = @"completed")]
    Completed = 1,
    [System.Runtime.Serialization.EnumMember(Value = @"failed")]
    Failed = 2,
    [System.Runtime.Serialization.EnumMember(Value = @"stopped")]
    Stopped = 3,
  }

  /// <summary>
  /// State machine capability descriptor
  /// </summary>
  [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
  public enum Response15Capability
  {
    [System.Runtime.Serialization.EnumMember(Value = @"execute")]
    Execute = 0,
    [System.Runtime.Serialization.EnumMember(Value = @"freeze")]
    Freeze = 1,
    [System.Runtime.Serialization.EnumMember(Value = @"reset")]
    Reset = 2,
    [System.Runtime.Serialization.EnumMember(Value = @"stop")]
    Stop = 3,
  }

  /// <summary>
  /// Current execution status.
  /// </summary>
  [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
  public enum Response15Status
  {
    [System.Runtime.Serialization.EnumMember(Value = @"running")]
    Running = 0,
    [System.Runtime.Serialization.EnumMember(Value = @"completed")]
    Completed = 1,
    [System.Runtime.Serialization.EnumMember(Value = @"failed")]
    Failed = 2,
    [System.Runtime.Serialization.EnumMember(Value = @"stopped")]
    Stopped = 3,
  }

  /// <summary>
  /// State machine capability descriptor
  /// </summary>
  [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
  public enum Response16Capability
  {
    [System.Runtime.Serialization.EnumMember(Value = @"execute")]
    Execute = 0,
    [System.Runtime.Serialization.EnumMember(Value = @"freeze")]
    Freeze = 1,
    [System.Runtime.Serialization.EnumMember(Value = @"reset")]
    Reset = 2,
    [System.Runtime.Serialization.EnumMember(Value = @"stop")]
    Stop = 3,
  }

  /// <summary>
  /// Current execution status.
  /// </summary>
  [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
  public enum Response16Status
  {
    [System.Runtime.Serialization.EnumMember(Value = @"running")]
    Running = 0,
    [System.Runtime.Serialization.EnumMember(Value = @"completed")]
    Completed = 1,
    [System.Runtime.Serialization.EnumMember(Value = @"failed")]
    Failed = 2,
    [System.Runtime.Serialization.EnumMember(Value = @"stopped")]
    Stopped = 3,
  }

  /// <summary>
  /// Current state of the software package in the ECU.
  /// </summary>
  [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
  public enum Response8State
  {
    [System.Runtime.Serialization.EnumMember(Value = @"pending")]
    Pending = 0,
    [System.Runtime.Serialization.EnumMember(Value = @"delivered")]
    Delivered = 1,
    [System.Runtime.Serialization.EnumMember(Value = @"registered")]
    Registered = 2,
    [System.Runtime.Serialization.EnumMember(Value = @"downloading")]
    Downloading = 3,
    [System.Runtime.Serialization.EnumMember(Value = @"downloaded")]
    Downloaded = 4,
    [System.Runtime.Serialization.EnumMember(Value = @"preparing")]
    Preparing = 5,
    [System.Runtime.Serialization.EnumMember(Value = @"prepared")]
    Prepared = 6,
    [System.Runtime.Serialization.EnumMember(Value = @"executing")]
    Executing = 7,
    [System.Runtime.Serialization.EnumMember(Value = @"installing")]
    Installing = 8,
    [System.Runtime.Serialization.EnumMember(Value = @"deployed")]
    Deployed = 9,
    [System.Runtime.Serialization.EnumMember(Value = @"failed")]
    Failed = 10,
    [System.Runtime.Serialization.EnumMember(Value = @"skipped")]
    Skipped = 11,
    [System.Runtime.Serialization.EnumMember(Value = @"scrapped")]
    Scrapped = 12,
    [System.Runtime.Serialization.EnumMember(Value = @"rollingBack")]
    RollingBack = 13,
    [System.Runtime.Serialization.EnumMember(Value = @"rollbackOk")]
    RollbackOk = 14,
    [System.Runtime.Serialization.EnumMember(Value = @"rollbackFailed")]
    RollbackFailed = 15,
  }
}
