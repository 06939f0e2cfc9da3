/*
 * Pairs the result collection with the error, cancelled and userState fields of
 * AsyncCompletedEventArgs; the Bendix request passes only error and userState.
 */
using System;
using AutoMapper;
using Newtonsoft.Json;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix.Results
{
    /// <summary>
    /// Event arguments raised when an asynchronous on-vehicle test run has completed
    /// </summary>
    public class BendixTestRunAsyncCompletedArgs(IOnVehicleTestRunResults onVehicleTestRunResult,
        bool cancelled = false, Exception error = null, object userState = null) : 
        System.ComponentModel.AsyncCompletedEventArgs(error, cancelled, userState), IBendixTestRunAsyncCompletedArgs
    {
        /// <summary>
        /// Can be set after construction. It starts as the collection passed in, which is empty on
        /// failure.
        /// </summary>
        public IOnVehicleTestRunResults OnVehicleTestRunResult { get; set; } = onVehicleTestRunResult;
    }
}
