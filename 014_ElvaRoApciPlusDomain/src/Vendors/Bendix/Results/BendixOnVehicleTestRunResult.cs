/*
 * Holds one test run outcome that cannot change: the constructor stores the ID, the status and an
 * optional output that defaults to null.
 */
using AutoMapper;
using Newtonsoft.Json;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix.Results
{
    public class BendixOnVehicleTestRunResult : IOnVehicleTestRunResult {
        public BendixOnVehicleTestRunResult(IOnVehicleTestId onVehicleTestId, TestExecutionStatus testExecutionStatus,
            IValueRecord output = null) {
            Id = onVehicleTestId;
            TestExecutionStatus = testExecutionStatus;
            Output = output;
        }
        public IOnVehicleTestId Id { get; }

        public TestExecutionStatus TestExecutionStatus { get; }

        public IValueRecord Output { get; }

        /// <summary>
        /// Always null; this result type never represents an asynchronously started routine.
        /// </summary>
        public AsyncStartResult? AsyncStartResult => null;
    }
}
