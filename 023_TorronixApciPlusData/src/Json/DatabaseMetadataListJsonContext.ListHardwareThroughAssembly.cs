#pragma warning disable 0162, 0219, 0414, 1591

namespace Torronix.ApciPlus.Data.Json
{
    internal partial class DatabaseMetadataListJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Cache for the Hardware list metadata; it stays null until ListHardware is first read on
        /// this context instance.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.Hardware ?>>? _ListHardware;
        /// <summary>
        /// The null-coalescing assignment asks Options only once per instance, and the cast relies
        /// on Options returning metadata built for exactly the requested Type, since GetTypeInfo
        /// returns the non-generic JsonTypeInfo.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.Hardware ?>> ListHardware => _ListHardware ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.Hardware ?>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.Hardware ?>));

        /// <summary>
        /// Builds Hardware list metadata in two steps: take what
        /// TryGetTypeInfoForRuntimeCustomConverter provides if it succeeds, otherwise assemble list
        /// metadata here; both paths end by stamping this context as the resolver that produced the
        /// result.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.Hardware ?>> Create_ListHardware(global::System.Text.Json.JsonSerializerOptions options)
        {
            // Only when this check returns false is the list metadata built here; when it returns
            // true, its out value is used unchanged apart from the resolver stamp below.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.Hardware ?>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.Hardware ?>> jsonTypeInfo))
            {
                // ObjectCreator gives the deserializer an empty list to add elements to, and
                // SerializeHandler is the fast path used when writing; both are bound to this
                // exact List type.
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.Hardware ?>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Hardware ?>(),
                    SerializeHandler = ListHardwareSerializeHandler
                };

                // CreateListInfo combines the options and these values into metadata for the list
                // whose element type is the nullable Hardware.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.Hardware ?>, global::Torronix.ApciPlus.Data.Hardware ?>(options, objectInfo);
                // A null NumberHandling means this type sets no number-handling override of its
                // own.
                jsonTypeInfo.NumberHandling = null;
            }

            // Setting OriginatingResolver on both paths records this context as the source of the
            // metadata, so the serializer can tell which resolver produced it.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Writes a Hardware list as one JSON array, or the JSON null literal when the list
        /// reference itself is null.
        /// </summary>
        private void ListHardwareSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.Hardware ?>? value)
        {
            // A null list becomes null rather than an empty array, so readers can tell a missing
            // list from an empty one.
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            // Start and end are always written as a pair around the loop, so an empty list comes
            // out as [] and the writer's nesting depth returns to where it was.
            writer.WriteStartArray();

            // Elements are written in index order; for a list of three, indexes 0, 1 and 2 give
            // three array items in that order.
            for (int i = 0; i < value.Count; i++)
            {
                // Each element, including a null one, is handed to HardwareSerializeHandler, which
                // decides how that single item is written.
                HardwareSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cache for the MeasurementSystem list metadata, filled on the first read of
        /// ListMeasurementSystem.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <MeasurementSystem ?>>? _ListMeasurementSystem;
        /// <summary>
        /// Same lazy lookup and cast as ListHardware, keyed by the MeasurementSystem list type.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.MeasurementSystem ?>> ListMeasurementSystem => _ListMeasurementSystem ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.MeasurementSystem ?>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.MeasurementSystem ?>));

        /// <summary>
        /// Follows the same two-path build as Create_ListHardware, with MeasurementSystem as the
        /// element type.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.MeasurementSystem ?>> Create_ListMeasurementSystem(global::System.Text.Json.JsonSerializerOptions options)
        {
            // A true result here skips the manual build below, and only the resolver stamp is
            // applied.
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.MeasurementSystem ?>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.MeasurementSystem ?>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.MeasurementSystem ?>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.MeasurementSystem ?>(),
                    SerializeHandler = ListMeasurementSystemSerializeHandler
                };

                // The element type argument must match the list's element type, here the nullable
                // MeasurementSystem.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.MeasurementSystem ?>, global::Torronix.ApciPlus.Data.MeasurementSystem ?>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Stamped on both paths, as with every Create_ method here.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Null list gives JSON null; otherwise an array of MeasurementSystem items in list order.
        /// </summary>
        private void ListMeasurementSystemSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.MeasurementSystem ?>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                // Each item's layout is left to MeasurementSystemSerializeHandler.
                MeasurementSystemSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cache for the MeasurementSystemToUnit list metadata.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <MeasurementSystemToUnit ?>>? _ListMeasurementSystemToUnit;
        /// <summary>
        /// First read populates the cache through Options; later reads return the stored object.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.MeasurementSystemToUnit ?>> ListMeasurementSystemToUnit => _ListMeasurementSystemToUnit ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.MeasurementSystemToUnit ?>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.MeasurementSystemToUnit ?>));

        /// <summary>
        /// Builds MeasurementSystemToUnit list metadata unless the runtime-converter check already
        /// supplied it.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.MeasurementSystemToUnit ?>> Create_ListMeasurementSystemToUnit(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.MeasurementSystemToUnit ?>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.MeasurementSystemToUnit ?>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.MeasurementSystemToUnit ?>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.MeasurementSystemToUnit ?>(),
                    SerializeHandler = ListMeasurementSystemToUnitSerializeHandler
                };

                // Element type is the nullable MeasurementSystemToUnit, matching the list created
                // by ObjectCreator.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.MeasurementSystemToUnit ?>, global::Torronix.ApciPlus.Data.MeasurementSystemToUnit ?>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// For a list of two items the output is an array with two entries, each written by
        /// MeasurementSystemToUnitSerializeHandler; for an empty list it is [].
        /// </summary>
        private void ListMeasurementSystemToUnitSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.MeasurementSystemToUnit ?>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                // Delegates each entry, null or not, to the element handler.
                MeasurementSystemToUnitSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cache for the NodeNameFamily list metadata.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <NodeNameFamily ?>>? _ListNodeNameFamily;
        /// <summary>
        /// Lazy, per-instance lookup of the NodeNameFamily list metadata.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.NodeNameFamily ?>> ListNodeNameFamily => _ListNodeNameFamily ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.NodeNameFamily ?>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.NodeNameFamily ?>));

        /// <summary>
        /// Builds NodeNameFamily list metadata with the same ObjectCreator and SerializeHandler
        /// arrangement as the other lists.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.NodeNameFamily ?>> Create_ListNodeNameFamily(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.NodeNameFamily ?>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.NodeNameFamily ?>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.NodeNameFamily ?>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.NodeNameFamily ?>(),
                    SerializeHandler = ListNodeNameFamilySerializeHandler
                };

                // Creates list metadata tied to the nullable NodeNameFamily element type.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.NodeNameFamily ?>, global::Torronix.ApciPlus.Data.NodeNameFamily ?>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Writes a NodeNameFamily list as an array, or null for a null list.
        /// </summary>
        private void ListNodeNameFamilySerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.NodeNameFamily ?>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                // Item layout comes from NodeNameFamilySerializeHandler.
                NodeNameFamilySerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cache for the NodeNameType list metadata.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <NodeNameType ?>>? _ListNodeNameType;
        /// <summary>
        /// Lazy, per-instance lookup of the NodeNameType list metadata.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.NodeNameType ?>> ListNodeNameType => _ListNodeNameType ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.NodeNameType ?>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.NodeNameType ?>));

        /// <summary>
        /// Builds NodeNameType list metadata when no runtime converter result is available.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.NodeNameType ?>> Create_ListNodeNameType(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.NodeNameType ?>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.NodeNameType ?>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.NodeNameType ?>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.NodeNameType ?>(),
                    SerializeHandler = ListNodeNameTypeSerializeHandler
                };

                // Element type is the nullable NodeNameType.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.NodeNameType ?>, global::Torronix.ApciPlus.Data.NodeNameType ?>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Writes a NodeNameType list as an array, or null for a null list.
        /// </summary>
        private void ListNodeNameTypeSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.NodeNameType ?>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                // Each entry goes to NodeNameTypeSerializeHandler.
                NodeNameTypeSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cache for the PhysicalDimension list metadata.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <PhysicalDimension ?>>? _ListPhysicalDimension;
        /// <summary>
        /// Lazy, per-instance lookup of the PhysicalDimension list metadata.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.PhysicalDimension ?>> ListPhysicalDimension => _ListPhysicalDimension ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.PhysicalDimension ?>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.PhysicalDimension ?>));

        /// <summary>
        /// Builds PhysicalDimension list metadata along the same two paths.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.PhysicalDimension ?>> Create_ListPhysicalDimension(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.PhysicalDimension ?>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.PhysicalDimension ?>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.PhysicalDimension ?>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.PhysicalDimension ?>(),
                    SerializeHandler = ListPhysicalDimensionSerializeHandler
                };

                // Element type is the nullable PhysicalDimension.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.PhysicalDimension ?>, global::Torronix.ApciPlus.Data.PhysicalDimension ?>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Writes a PhysicalDimension list as an array, or null for a null list.
        /// </summary>
        private void ListPhysicalDimensionSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.PhysicalDimension ?>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                // Each entry goes to PhysicalDimensionSerializeHandler.
                PhysicalDimensionSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cache for the SubRoutine list metadata.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <SubRoutine ?>>? _ListSubRoutine;
        /// <summary>
        /// Lazy, per-instance lookup of the SubRoutine list metadata.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.SubRoutine ?>> ListSubRoutine => _ListSubRoutine ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.SubRoutine ?>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.SubRoutine ?>));

        /// <summary>
        /// Builds SubRoutine list metadata along the same two paths.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.SubRoutine ?>> Create_ListSubRoutine(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.SubRoutine ?>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.SubRoutine ?>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.SubRoutine ?>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.SubRoutine ?>(),
                    SerializeHandler = ListSubRoutineSerializeHandler
                };

                // Element type is the nullable SubRoutine.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.SubRoutine ?>, global::Torronix.ApciPlus.Data.SubRoutine ?>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Writes a SubRoutine list as an array, or null for a null list.
        /// </summary>
        private void ListSubRoutineSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.SubRoutine ?>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                // Each entry goes to SubRoutineSerializeHandler.
                SubRoutineSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cache for the Unit list metadata.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <Unit ?>>? _ListUnit;
        /// <summary>
        /// Lazy, per-instance lookup of the Unit list metadata.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.Unit ?>> ListUnit => _ListUnit ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.Unit ?>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.Unit ?>));

        /// <summary>
        /// Builds Unit list metadata along the same two paths.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.Unit ?>> Create_ListUnit(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.Unit ?>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.Unit ?>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.Unit ?>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.Unit ?>(),
                    SerializeHandler = ListUnitSerializeHandler
                };

                // Element type is the nullable Unit.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.Unit ?>, global::Torronix.ApciPlus.Data.Unit ?>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Writes a Unit list as an array, or null for a null list.
        /// </summary>
        private void ListUnitSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.Unit ?>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                // Each entry goes to UnitSerializeHandler.
                UnitSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cache for the UpdateInfo list metadata.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <UpdateInfo ?>>? _ListUpdateInfo;
        /// <summary>
        /// Lazy, per-instance lookup of the UpdateInfo list metadata.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.UpdateInfo ?>> ListUpdateInfo => _ListUpdateInfo ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.UpdateInfo ?>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.UpdateInfo ?>));

        /// <summary>
        /// Builds UpdateInfo list metadata along the same two paths.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.UpdateInfo ?>> Create_ListUpdateInfo(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.UpdateInfo ?>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.UpdateInfo ?>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.UpdateInfo ?>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<global::Torronix.ApciPlus.Data.UpdateInfo ?>(),
                    SerializeHandler = ListUpdateInfoSerializeHandler
                };

                // Element type is the nullable UpdateInfo.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.UpdateInfo ?>, global::Torronix.ApciPlus.Data.UpdateInfo ?>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Writes an UpdateInfo list as an array, or null for a null list.
        /// </summary>
        private void ListUpdateInfoSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List <global::Torronix.ApciPlus.Data.UpdateInfo ?>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                // Each entry goes to UpdateInfoSerializeHandler.
                UpdateInfoSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }
        /// <summary>
        /// Writes a Formula list the same way as the other list handlers, but no cache field,
        /// property or Create_ method for a Formula list sits beside it here; it only writes the
        /// array and relies on FormulaSerializeHandler for each item.
        /// </summary>
        private void ListFormulaSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List <Formula ?>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                // Each formula, null or not, is written by FormulaSerializeHandler.
                FormulaSerializeHandler(writer, value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cache for the string list metadata.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <string?>>? _ListString;
        /// <summary>
        /// Lazy, per-instance lookup of the string list metadata.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <string?>> ListString => _ListString ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <string?>>)Options.GetTypeInfo(typeof(global::System.Collections.Generic.List <string?>));

        /// <summary>
        /// Builds string list metadata; unlike the model lists, its handler writes elements
        /// directly instead of calling a per-element handler.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <string?>> Create_ListString(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.Collections.Generic.List <string?>>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.Collections.Generic.List <string?>> jsonTypeInfo))
            {
                global::System.Text.Json.Serialization.Metadata.JsonCollectionInfoValues<global::System.Collections.Generic.List <string?>> objectInfo = new()
                {
                    ObjectCreator = static () => new global::System.Collections.Generic.List<string?>(),
                    SerializeHandler = ListStringSerializeHandler
                };

                // Element type is the nullable string, so null entries are allowed in the list
                // being described.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateListInfo<global::System.Collections.Generic.List <string?>, string?>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        /// <summary>
        /// Writes a string list as a JSON array of strings, or null for a null list.
        /// </summary>
        private void ListStringSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::System.Collections.Generic.List <string?>? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartArray();

            for (int i = 0; i < value.Count; i++)
            {
                // Utf8JsonWriter.WriteStringValue writes the JSON null literal for a null string
                // and an escaped string otherwise, so a list holding "a" then null is written as
                // ["a",null].
                writer.WriteStringValue(value[i]);
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Cache for DateTime metadata.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTime>? _DateTime;
        /// <summary>
        /// Lazy, per-instance lookup of DateTime metadata.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTime> DateTime => _DateTime ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTime>)Options.GetTypeInfo(typeof(global::System.DateTime));

        /// <summary>
        /// DateTime is a single value, not a list or object, so its metadata needs only a converter
        /// and no creator, handler or property list.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTime> Create_DateTime(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::System.DateTime>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::System.DateTime> jsonTypeInfo))
            {
                // Uses the library's built-in DateTime converter, which reads and writes ISO 8601
                // text; this runs only when the runtime-converter check returns false.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::System.DateTime>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.DateTimeConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Cache for AccessModeType enum metadata.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.Entities.AccessModeType>? _AccessModeType;
        /// <summary>
        /// Lazy, per-instance lookup of the enum metadata.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.Entities.AccessModeType> AccessModeType => _AccessModeType ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.Entities.AccessModeType>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Architecture.Entities.AccessModeType));

        /// <summary>
        /// Builds value metadata for the AccessModeType enum in the same two-path pattern as
        /// DateTime.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.Entities.AccessModeType> Create_AccessModeType(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Architecture.Entities.AccessModeType>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Architecture.Entities.AccessModeType> jsonTypeInfo))
            {
                // GetEnumConverter is given the options so the enum converter it returns is built
                // for this configuration.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateValueInfo<global::Torronix.ApciPlus.Architecture.Entities.AccessModeType>(options, global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.GetEnumConverter<global::Torronix.ApciPlus.Architecture.Entities.AccessModeType>(options));
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Cache for the Assembly object's metadata.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Assembly>? _Assembly;
        /// <summary>
        /// Lazy, per-instance lookup of the Assembly object's metadata.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Assembly> Assembly => _Assembly ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Assembly>)Options.GetTypeInfo(typeof(global::Torronix.ApciPlus.Data.Assembly));

        /// <summary>
        /// Builds object metadata for Assembly: it is created through its parameterless
        /// constructor, its properties come from AssemblyPropInit, and writing goes through
        /// AssemblySerializeHandler.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Assembly> Create_Assembly(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Torronix.ApciPlus.Data.Assembly>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Torronix.ApciPlus.Data.Assembly> jsonTypeInfo))
            {
                // Both constructor-parameter entries are null, so deserialization always creates
                // Assembly with its parameterless constructor and then fills in properties.
                global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Torronix.ApciPlus.Data.Assembly> objectInfo = new()
                {
                    ObjectCreator = () => new global::Torronix.ApciPlus.Data.Assembly(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => AssemblyPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Torronix.ApciPlus.Data.Assembly).GetConstructor(global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = AssemblySerializeHandler
                };

                // CreateObjectInfo combines the options and these values; the property initializer
                // ignores its argument and calls AssemblyPropInit with the options passed to this
                // method.
                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                // No type-level number-handling override is set for Assembly.
                jsonTypeInfo.NumberHandling = null;
            }

            // Stamped on both paths, like every other Create_ method here.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
#pragma warning restore 0162, 0219, 0414, 1591
