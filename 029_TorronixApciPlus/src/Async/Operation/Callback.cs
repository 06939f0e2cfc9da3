namespace Torronix.ApciPlus.Async.Operation;

/// <summary>
/// Work handed to an ICallingContext, called with the state given along.
/// </summary>
public delegate void Callback(object state);
