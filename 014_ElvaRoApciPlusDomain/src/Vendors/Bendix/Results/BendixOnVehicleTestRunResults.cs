/*
 * Lists test run results, with lookups by test ID that compare only Id.Code.
 */
using System;
using System.Collections.Generic;
using AutoMapper;
using Newtonsoft.Json;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;

namespace ElvaRo.ApciPlus.Domain.Vendors.Bendix.Results
{
    public class BendixOnVehicleTestRunResults
        : List<IOnVehicleTestRunResult>, IOnVehicleTestRunResults {

        public IOnVehicleTestRunResult this[int index] => base[index];

        /// <summary>
        /// Returns the first result whose Id.Code matches, or null when none does.
        /// </summary>
        public IOnVehicleTestRunResult? this[IOnVehicleTestId testId] => Find(t => t.Id.Code == testId.Code);

        /// <summary>
        /// Returns false for a null test ID instead of throwing.
        /// </summary>
        public bool Contains(IOnVehicleTestId testId) =>
            testId != null && Find(t => t.Id.Code == testId.Code) != null;

        public void Fill(INode node)
            => throw new NotSupportedException();

        public void Fill(IVehicle vehicle) =>
            throw new NotSupportedException();

        /// <summary>
        /// Hides List's struct enumerator so foreach over this type yields IOnVehicleTestRunResult.
        /// </summary>
        public new IEnumerator<IOnVehicleTestRunResult> GetEnumerator() => base.GetEnumerator();
    }
}
