/*
 * Immutable settings for a fault read: which fault properties to fetch, an optional DTC format,
 * and which snapshot and extended data records to request. The two-argument constructor requests
 * all snapshot records and all extended data records. The private setters are assigned only in the
 * constructor.
 */
using System;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Tea2Plus.Entities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.Fault;

public struct Tea2PlusFaultProperties : IFaultProperties
{
  public Tea2PlusFaultProperties(FaultProperty flags, DtcFormat? dtcFormat)
      : this(flags, dtcFormat, GetDefaultSnapshotDataSet(), GetDefaultExtendedDataSet())
  { }

  public Tea2PlusFaultProperties(
      FaultProperty flags,
      DtcFormat? dtcFormat,
      SnapshotRecordNumber snapshotRecordNumber,
      ExtendedDataRecordNumber extendedDataRecordNumber)
  {
    Flags = flags;
    DtcFormat = dtcFormat;
    SnapshotRecordNumber = snapshotRecordNumber;
    ExtendedDataRecordNumber = extendedDataRecordNumber;
  }

  private static SnapshotRecordNumber GetDefaultSnapshotDataSet() => SnapshotRecordNumber.All;

  private static ExtendedDataRecordNumber GetDefaultExtendedDataSet() => ExtendedDataRecordNumber.All;

  public FaultProperty Flags { get; }

  public DtcFormat? DtcFormat { get; }

  public SnapshotRecordNumber SnapshotRecordNumber { get; private set; }

  public ExtendedDataRecordNumber ExtendedDataRecordNumber { get; private set; }
}
