/*
 * Holds ISO 15765 lookup tables keyed by number or name and folds another container into this one,
 * table by table. Each table goes through MergeableBase.Merge: a null incoming table leaves it
 * alone, and a null current table adopts the incoming dictionary object. Otherwise a new
 * dictionary is built from the current entries plus the incoming ones, with existing keys
 * overwritten only when overrideCurrentData is true. Main softwares are the exception, because
 * entries present on both sides are combined field by field instead of being replaced whole.
 */
#nullable enable

using System;
using System.Collections.Generic;
using ElvaRo.ApciPlus.Domain.Models.Iso15765;

namespace ElvaRo.ApciPlus.Domain.Containers
{
    /// <inheritdoc cref="IIso15765Container"/>
    public class Iso15765Container : MergeableBase, IIso15765Container
    {
        /// <inheritdoc />
        public IReadOnlyDictionary<uint, IHardware>? Hardwares
        {
            get;
            set;
        }

        /// <inheritdoc />
        public IReadOnlyDictionary<uint, IHardware>? PrimaryBootloaders
        {
            get;
            set;
        }

        /// <inheritdoc />
        public IReadOnlyDictionary<uint, IAssembly>? Assemblies
        {
            get;
            set;
        }

        /// <inheritdoc />
        public IReadOnlyDictionary<uint, IMainSoftware>? MainSoftwares
        {
            get;
            set;
        }

        /// <inheritdoc />
        public IReadOnlyDictionary<string, IParameterMetadata>? Parameters
        {
            get;
            set;
        }

        /// <inheritdoc />
        public IReadOnlyDictionary<string, IRoutineMetadata>? Routines
        {
            get;
            set;
        }

        /// <inheritdoc />
        public IReadOnlyDictionary<string, IFormula>? Formulas
        {
            get;
            set;
        }

        /// <inheritdoc />
        public IReadOnlyDictionary<string, IUnit>? Units
        {
            get;
            set;
        }

        /// <inheritdoc />
        public IReadOnlyDictionary<string, IPhysicalDimension>? PhysicalDimensions
        {
            get;
            set;
        }

        /// <inheritdoc />
        public IReadOnlyDictionary<string, IEnum>? Enums
        {
            get;
            set;
        }

        /// <inheritdoc />
        public void Merge(IIso15765Container container, bool overrideCurrentData = true)
        {
            // A null container, or this same instance, leaves every table unchanged.
            if(container is null)
                return;

            if(container == this)
                return;

            // Each call touches only its own table, so the order of these calls does not change
            // the result.
            MergeHardwares(container.Hardwares, overrideCurrentData);
            MergePrimaryBootloaders(container.PrimaryBootloaders, overrideCurrentData);
            MergeAssemblies(container.Assemblies, overrideCurrentData);
            MergeMainSoftwares(container.MainSoftwares, overrideCurrentData);
            MergeParameters(container.Parameters, overrideCurrentData);
            MergeRoutines(container.Routines, overrideCurrentData);
            MergeFormulas(container.Formulas, overrideCurrentData);
            MergeUnits(container.Units, overrideCurrentData);
            MergePhysicalDimensions(container.PhysicalDimensions, overrideCurrentData);
            MergeEnums(container.Enums, overrideCurrentData);
        }

        private void MergeHardwares(IReadOnlyDictionary<uint, IHardware>? newHardwares, bool overrideCurrentData = true)
        {
            Merge(newHardwares, () => this.Hardwares, newValues => this.Hardwares = newValues, overrideCurrentData);
        }

        private void MergePrimaryBootloaders(IReadOnlyDictionary<uint, IHardware>? newPrimaryBootloaders, bool overrideCurrentData = true)
        {
            Merge(newPrimaryBootloaders, () => this.PrimaryBootloaders, newValues => this.PrimaryBootloaders = newValues, overrideCurrentData);
        }

        private void MergeAssemblies(IReadOnlyDictionary<uint, IAssembly>? newAssemblies, bool overrideCurrentData = true)
        {
            Merge(newAssemblies, () => this.Assemblies, newValues => this.Assemblies = newValues, overrideCurrentData);
        }

        private void MergeMainSoftwares(IReadOnlyDictionary<uint, IMainSoftware>? newMainSoftwares, bool overrideCurrentData = true)
        {
            if(newMainSoftwares is null)
                return;

            // The incoming dictionary object itself is adopted, as in MergeableBase.Merge.
            if(this.MainSoftwares is null)
            {
                this.MainSoftwares = newMainSoftwares;
                return;
            }

            var merged = new Dictionary<uint, IMainSoftware>(this.MainSoftwares);
            foreach(var (key, incomingValue) in newMainSoftwares)
            {
                // A missing key or a null existing entry takes the incoming value, even when that
                // value is null or overrideCurrentData is false.
                if(!merged.TryGetValue(key, out var existingValue) || existingValue is null)
                {
                    merged[key] = incomingValue;
                    continue;
                }

                // A null incoming entry never erases an existing one.
                if (incomingValue is null)
                    continue;

                // overrideCurrentData decides which side is preferred: true prefers the incoming
                // entry and false the existing one. The other side still supplies any parameter or
                // routine names that the preferred side lacks.
                merged[key] = overrideCurrentData
                    ? MergeMainSoftware(existingValue, incomingValue)
                    : MergeMainSoftware(incomingValue, existingValue);
            }

            // The table is replaced with a new dictionary, and the earlier dictionary object is
            // not altered.
            this.MainSoftwares = merged;
        }

        /// <summary>
        /// Builds a new MainSoftware. PartNumber comes from preferred, and Parameters and Routines
        /// are merged by name. SecurityDataLevels comes from preferred unless it is null or empty,
        /// in which case other's value is taken, even if that is null.
        /// </summary>
        private static IMainSoftware MergeMainSoftware(IMainSoftware other, IMainSoftware preferred)
        {
            return new MainSoftware
            {
                PartNumber = preferred.PartNumber,
                Parameters = CombineDictionaries(other.Parameters, preferred.Parameters),
                Routines = CombineDictionaries(other.Routines, preferred.Routines),
                SecurityDataLevels = preferred.SecurityDataLevels is not null && preferred.SecurityDataLevels.Count > 0
                    ? preferred.SecurityDataLevels
                    : other.SecurityDataLevels
            };
        }

        /// <summary>
        /// Returns a new case-insensitive dictionary, loading other first and preferred second so
        /// that preferred wins. For example, other {A:a1, B:b1} and preferred {b:b2, C:c1} give
        /// {A:a1, B:b2, C:c1}. The key keeps other's casing because overwriting an existing key
        /// changes only its value. If both inputs are null, the result is empty.
        /// </summary>
        private static IReadOnlyDictionary<string, T> CombineDictionaries<T>(IReadOnlyDictionary<string, T>? other, IReadOnlyDictionary<string, T>? preferred)
        {
            var merged = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);

            if (other is not null)
            {
                foreach (var (key, value) in other)
                    merged[key] = value;
            }

            if (preferred is not null)
            {
                foreach (var (key, value) in preferred)
                    merged[key] = value;
            }

            return merged;
        }

        private void MergeParameters(IReadOnlyDictionary<string, IParameterMetadata>? newParameters, bool overrideCurrentData = true)
        {
            Merge(newParameters, () => this.Parameters, newValues => this.Parameters = newValues, overrideCurrentData);
        }

        private void MergeRoutines(IReadOnlyDictionary<string, IRoutineMetadata>? newRoutines, bool overrideCurrentData = true)
        {
            Merge(newRoutines, () => this.Routines, newValues => this.Routines = newValues, overrideCurrentData);
        }

        private void MergeFormulas(IReadOnlyDictionary<string, IFormula>? newFormulas, bool overrideCurrentData = true)
        {
            Merge(newFormulas, () => this.Formulas, newValues => this.Formulas = newValues, overrideCurrentData);
        }

        private void MergeUnits(IReadOnlyDictionary<string, IUnit>? newUnits, bool overrideCurrentData = true)
        {
            Merge(newUnits, () => this.Units, newValues => this.Units = newValues, overrideCurrentData);
        }

        private void MergePhysicalDimensions(IReadOnlyDictionary<string, IPhysicalDimension>? newPhysicalDimensions, bool overrideCurrentData)
        {
            Merge(newPhysicalDimensions, () => this.PhysicalDimensions, newValues => this.PhysicalDimensions = newValues, overrideCurrentData);
        }

        private void MergeEnums(IReadOnlyDictionary<string, IEnum>? newEnums, bool overrideCurrentData = true)
        {
            Merge(newEnums, () => this.Enums, newValues => this.Enums = newValues, overrideCurrentData);
        }
    }
}
