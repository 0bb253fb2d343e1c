/*
 * Builds the request body for verification from a VerificationRequest. Its storage, each of its
 * features and its optional environment are converted into their JSON-mapped counterparts. Opt-in
 * serialization writes time, storage, features and environment. The parameterless constructor
 * leaves an empty storage and an empty feature list for deserialization to fill.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;

namespace App.Device
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class ApiRequest
    {
        private DateTime _time;

        private DeviceDescriptor? _processInformation;

        private ICollection<Feature> _features = new List<Feature>();

        private StorageDevice2 _storage = new StorageDevice2();

        [JsonProperty("time", Required = Required.AllowNull)]
        public DateTime Time
        {
            get
            {
                return _time;
            }
            set
            {
                _time = value;
            }
        }

        [JsonProperty("storage", Required = Required.AllowNull)]
        public StorageDevice2 Storage
        {
            get
            {
                return _storage;
            }
            set
            {
                _storage = value;
            }
        }

        [JsonProperty("features", Required = Required.AllowNull)]
        public ICollection<Feature> Features
        {
            get
            {
                return _features;
            }

            [param: AllowNull]
            set
            {
                // A null assignment, including a JSON null during deserialization, is replaced
                // with a new empty list, so the getter never returns null.
                _features = value ?? new List<Feature>();
            }
        }

        [JsonProperty("environment", Required = Required.Default)]
        public DeviceDescriptor? Environment
        {
            get
            {
                return _processInformation;
            }
            set
            {
                _processInformation = value;
            }
        }

        public ApiRequest()
        {
        }

        public ApiRequest(VerificationRequest processInformation)
        {
            // Throws before any member of the source is read, so a null argument fails here rather
            // than deeper in the conversion.
            Guard.IsNotNull(processInformation, "processInformation");
            StorageDevice2 storage = new StorageDevice2(processInformation.Storage);
            // Each FeatureRequest is copied into its own Feature. ToList runs the query once, so
            // the request holds a fixed list rather than a lazy view of the source.
            List<Feature> features = processInformation.Features.Select((FeatureRequest feature) => new Feature(feature)).ToList();
            // With no source environment, Environment stays null, which its Required.Default
            // setting permits in JSON.
            DeviceDescriptor? environment = ((processInformation.Environment != null) ? new DeviceDescriptor(processInformation.Environment) : null);
            Time = processInformation.Time;
            Storage = storage;
            Features = features;
            Environment = environment;
        }
    }
}
